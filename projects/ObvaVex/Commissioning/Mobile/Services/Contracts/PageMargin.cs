namespace ObvaVex.Commissioning.Mobile.Services.Contracts
{
    /// <summary>
    /// The margins of a printed page, in millimetres.
    /// </summary>
    public class PageMargin
    {
        private PageMargin(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>
        /// Gets the left margin.
        /// </summary>
        public double Left { get; }

        /// <summary>
        /// Gets the top margin.
        /// </summary>
        public double Top { get; }

        /// <summary>
        /// Gets the right margin.
        /// </summary>
        public double Right { get; }

        /// <summary>
        /// Gets the bottom margin.
        /// </summary>
        public double Bottom { get; }

        /// <summary>
        /// Creates the same margin on the four sides.
        /// </summary>
        public static PageMargin CreateInMillimeters(double all) => new PageMargin(all, all, all, all);
    }
}
