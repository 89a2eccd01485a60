using System.Linq;
using ObvaVex.Commissioning.BusinessModels;

namespace ObvaVex.Commissioning.ViewModels
{
    /// <summary>
    /// What the workspaces share.
    /// </summary>
    public static class WorkspaceManagerViewModel
    {
        /// <summary>
        /// Gets the profile of a workspace that holds none: no name and no parameters.
        /// </summary>
        public static Profile NoProfile { get; } = new Profile(null, Enumerable.Empty<ProfileParameter>());
    }
}
