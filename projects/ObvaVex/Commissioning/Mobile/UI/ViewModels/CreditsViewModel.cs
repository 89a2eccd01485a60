using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;
using ObvaVex.Components;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// The credits of the app: the libraries it is built with.
    /// </summary>
    public class CreditsViewModel : BaseMobileNavigableViewModel
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public CreditsViewModel()
        {
            PageTitle = ComponentsStrings.Credits;
        }

        /// <summary>
        /// Gets the libraries the app has loaded, but the runtime's own, each with its version.
        /// </summary>
        public List<string> Libraries => AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && Path.GetDirectoryName(a.Location) != Path.GetDirectoryName(typeof(object).Assembly.Location)).Select(a => a.GetName()).Select(n => $"{n.Name} {n.Version}").OrderBy(n => n).ToList();
    }
}
