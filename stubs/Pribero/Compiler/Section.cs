// Stand-in for the application compiler's data model: one section of a compiled application.
namespace Pribero.Compiler
{
    /// <summary>
    /// A section of a compiled application, holding its data.
    /// </summary>
    /// <typeparam name="T">The section's data type.</typeparam>
    public class Section<T>
    {
        /// <summary>
        /// The section's data.
        /// </summary>
        public T Data { get; set; }
    }
}
