using ObvaVex.Utils;

namespace ObvaVex.Commissioning.DataModels
{
    /// <summary>
    /// The manifest of a workspace package, an XML file:
    /// &lt;ProductManifest&gt;&lt;PackageMeaningufulName&gt;...&lt;/PackageMeaningufulName&gt;&lt;/ProductManifest&gt;.
    /// </summary>
    public class ProductManifest
    {
        /// <summary>
        /// Gets or sets the name of the package that people read.
        /// </summary>
        public string PackageMeaningufulName { get; set; }

        /// <summary>
        /// Reads a manifest file; null when it is missing or is not a manifest.
        /// </summary>
        public static ProductManifest Load(string path) => XmlUtils.FromXml<ProductManifest>(path);
    }
}
