using System.Collections.Generic;

namespace ObvaVex.Commissioning.Mobile.Armilla
{
    /// <summary>
    /// A value a device sends to the cloud; one whose id starts with '@' is a parameter of the device.
    /// </summary>
    public class Metric
    {
        /// <summary>Gets or sets the metric's id.</summary>
        public string ID { get; set; }

        /// <summary>Gets or sets the symbol of its unit of measure.</summary>
        public string UM { get; set; }

        /// <summary>Gets or sets its data type.</summary>
        public DType Type { get; set; }

        /// <summary>Gets or sets whether it cannot be written.</summary>
        public bool ReadOnly { get; set; }

        /// <summary>Gets or sets its highest value.</summary>
        public double Max { get; set; }

        /// <summary>Gets or sets its lowest value.</summary>
        public double Min { get; set; }

        /// <summary>Gets or sets its last value the device sent, as text.</summary>
        public string Value { get; set; }

        /// <summary>Gets or sets whether it is an alarm.</summary>
        public bool IsAlarm { get; set; }

        /// <summary>Gets or sets its description in each language, keyed by the language's name.</summary>
        public Dictionary<string, string> Descriptions { get; set; } = new Dictionary<string, string>();
    }
}
