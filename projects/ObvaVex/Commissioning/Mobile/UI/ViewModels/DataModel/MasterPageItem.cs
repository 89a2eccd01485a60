using System;
using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels.DataModel
{
    /// <summary>
    /// An entry of the side menu.
    /// </summary>
    public class MasterPageItem
    {
        /// <summary>
        /// Gets or sets the text shown.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the icon's image.
        /// </summary>
        public string IconSource { get; set; }

        /// <summary>
        /// Gets or sets whether the entry can be tapped.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Gets or sets whether the entry shows a badge, for news not read.
        /// </summary>
        public bool HasBadge { get; set; }

        /// <summary>
        /// Gets or sets what builds the screen the entry opens.
        /// </summary>
        public Func<BaseMobileNavigableViewModel> ProduceTargetViewModel { get; set; }
    }
}
