/*
 * Registers a FileProvider that is not exported and grants per-URI access, with its shareable
 * paths read from the provider_paths XML resource.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.Content;

namespace Controlla.Droid.Providers
{
    [ContentProvider(new string[] { "com.pribero.controlla.provider" }, Exported = false, GrantUriPermissions = true)]
    [MetaData("android.support.FILE_PROVIDER_PATHS", Resource = "@xml/provider_paths")]
    public class GenericFileProvider : FileProvider
    {
    }
}
