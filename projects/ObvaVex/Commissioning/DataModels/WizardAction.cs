using System.Xml.Serialization;

namespace ObvaVex.Commissioning.DataModels
{
    /// <summary>
    /// What a tap on a wizard element does.
    /// </summary>
    public class WizardAction
    {
        /// <summary>
        /// Gets or sets the kind of action.
        /// </summary>
        [XmlAttribute]
        public ActionType Type { get; set; }

        /// <summary>
        /// Gets or sets the name of the parameter set.
        /// </summary>
        [XmlAttribute]
        public string Param { get; set; }

        /// <summary>
        /// Gets or sets the value set, or the ID of the page opened.
        /// </summary>
        [XmlAttribute]
        public string Value { get; set; }
    }

    /// <summary>
    /// The kinds of wizard action.
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// Sets Param to Value.
        /// </summary>
        SetParameterValue,

        /// <summary>
        /// Opens the page whose ID is Value.
        /// </summary>
        GoToPage,
    }
}
