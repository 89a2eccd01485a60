using System.Xml.Linq;
using ObvaVex.Components.Entities;
using ObvaVex.Components.Services;
using ObvaVex.Services;

namespace ObvaVex.Targeting.BusinessModels
{
    /// <summary>
    /// A device the program talks to, with the settings that are saved for it.
    /// </summary>
    public abstract class Target : NotificableEntity
    {
        #region Constants

        private const string XmlTag_Target = "target";
        private const string XmlAttribute_Name = "name";
        private const string XmlAttribute_Type = "type";

        #endregion
        #region Attributes

        private string name;
        private bool isDefault;
        private bool onLine;
        private bool onLineSnapshot;

        #endregion
        #region Constructors

        /// <summary>
        /// Class constructor.
        /// </summary>
        protected Target(string name)
        {
            this.name = name;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get => name; set => SetProperty(ref name, value); }

        /// <summary>
        /// Gets the kind of target, saved with its settings.
        /// </summary>
        public abstract string Type { get; }

        /// <summary>
        /// Gets or sets whether this is the target the program starts with.
        /// </summary>
        public bool IsDefault { get => isDefault; set => SetProperty(ref isDefault, value); }

        /// <summary>
        /// Gets or sets whether the target supports breakpoints.
        /// </summary>
        public bool BreakpointSupported { get; set; }

        /// <summary>
        /// Gets or sets whether the target is connected.
        /// </summary>
        public bool OnLine { get => onLine; set => SetProperty(ref onLine, value); }

        /// <summary>
        /// Gets or sets whether the connection is to a snapshot of the device.
        /// </summary>
        public bool OnLineSnapshot { get => onLineSnapshot; set => SetProperty(ref onLineSnapshot, value); }

        /// <summary>
        /// Gets the object that serialises the work on the target.
        /// </summary>
        public object SyncRoot { get; } = new object();

        /// <summary>
        /// Gets the log.
        /// </summary>
        protected ILoggerService LoggerService => IoC.Instance.Resolve<ILoggerService>();

        /// <summary>
        /// Gets the service that runs long operations.
        /// </summary>
        protected ILoadingService LoadingService => IoC.Instance.Resolve<ILoadingService>();

        /// <summary>
        /// Gets the platform's facts.
        /// </summary>
        protected IPlatformService PlatformService => IoC.Instance.Resolve<IPlatformService>();

        /// <summary>
        /// Gets the service that shows dialogs.
        /// </summary>
        protected IDialogService DialogService => IoC.Instance.Resolve<IDialogService>();

        #endregion
        #region Methods

        /// <summary>
        /// Disconnects from the target.
        /// </summary>
        /// <returns>True when the target is disconnected.</returns>
        public virtual bool Disconnect()
        {
            OnLine = false;
            OnLineSnapshot = false;
            return true;
        }

        /// <summary>
        /// Brings the settings back to their defaults.
        /// </summary>
        public virtual void Reset() { }

        /// <summary>
        /// Brings what is known of the target up to date.
        /// </summary>
        public virtual void Synchronize() { }

        /// <summary>
        /// Reads the settings from an element written by <see cref="SaveToXml"/>.
        /// </summary>
        public virtual void LoadFromXml(XElement element)
        {
            Name = (string)element.Attribute(XmlAttribute_Name) ?? Name;
        }

        /// <summary>
        /// Writes the settings to an element.
        /// </summary>
        public virtual XElement SaveToXml()
        {
            return new XElement(XmlTag_Target, new XAttribute(XmlAttribute_Name, Name ?? string.Empty), new XAttribute(XmlAttribute_Type, Type));
        }

        /// <summary>
        /// Notifies the bound views of the connection status.
        /// </summary>
        /// <param name="onLine">True to notify OnLine.</param>
        /// <param name="snapshot">True to notify OnLineSnapshot.</param>
        protected void UpdateStatus(bool onLine, bool snapshot)
        {
            if (onLine)
                OnPropertyChanged(nameof(OnLine));
            if (snapshot)
                OnPropertyChanged(nameof(OnLineSnapshot));
        }

        #endregion
    }
}
