namespace ObvaVex.Targeting
{
    /// <summary>
    /// A language a workspace has texts in.
    /// </summary>
    public class LanguageInfo
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public LanguageInfo(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Gets the language's name, such as "en".
        /// </summary>
        public string Name { get; }
    }
}
