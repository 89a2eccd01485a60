namespace ObvaVex.Commissioning.Mobile.Services.Contracts
{
    /// <summary>
    /// The size of a printed page, in millimetres.
    /// </summary>
    public class PageSize
    {
        /// <summary>
        /// The ISO A4 page.
        /// </summary>
        public static readonly PageSize IsoA4 = new PageSize(210, 297);

        /// <summary>
        /// Class constructor.
        /// </summary>
        public PageSize(double width, double height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Gets the width in millimetres.
        /// </summary>
        public double Width { get; }

        /// <summary>
        /// Gets the height in millimetres.
        /// </summary>
        public double Height { get; }
    }
}
