using ObvaVex.Components.Entities;

namespace ObvaVex.Commissioning.BusinessModels
{
    /// <summary>
    /// A tag of the workspace's parameters; while enabled, the parameter list shows only its parameters.
    /// </summary>
    public class ParameterTag : NotificableEntity
    {
        private bool enabled;

        /// <summary>
        /// Class constructor.
        /// </summary>
        public ParameterTag(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets or sets whether the tag filters the list.
        /// </summary>
        public bool Enabled
        {
            get => enabled;
            set => SetProperty(ref enabled, value);
        }
    }
}
