using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObvaVex.Commissioning.ViewModels;
using ObvaVex.Components.Services;
using Pribero.File2Cfg;

namespace ObvaVex.Commissioning.Mobile.CompilerServices
{
    /// <summary>
    /// An optional part of the device's compiled application, found by name among the workspace's sections.
    /// </summary>
    public class ApplicaOptionalSection
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="name">The part's name.</param>
        public ApplicaOptionalSection(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Gets the part's name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the workspace's sections of this name, once <see cref="GetSpecificSections"/> has run.
        /// </summary>
        public IEnumerable<IsaSection> Sections { get; private set; } = new List<IsaSection>();

        /// <summary>
        /// Finds the workspace's sections of this name.
        /// </summary>
        public Task GetSpecificSections(LoadingOperation operation, WorkspaceDesignerViewModel workspace)
        {
            Sections = workspace.SpecificIsaSections.Where(s => s.Name == Name).ToList();
            return Task.CompletedTask;
        }
    }
}
