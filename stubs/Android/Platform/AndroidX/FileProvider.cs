// Stand-in for AndroidX.Core's FileProvider: the app's content provider that shares its files with other apps; no other
// app runs here.
namespace AndroidX.Core.Content
{
    /// <summary>
    /// Shares the app's files through content URIs.
    /// </summary>
    public class FileProvider
    {
    }
}
