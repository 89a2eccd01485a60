using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace ObvaVex.Targeting.BusinessModels
{
    /// <summary>
    /// The device models the program knows, read from the TargetsInfo.xml that ships with it.
    /// </summary>
    public class TargetsInfoManager
    {
        private readonly XElement targets;

        /// <summary>
        /// Class constructor.
        /// </summary>
        public TargetsInfoManager()
        {
            using (var stream = typeof(TargetsInfoManager).Assembly.GetManifestResourceStream("ObvaVex.Targeting.TargetsInfo.xml"))
                targets = XElement.Load(stream);
        }

        /// <summary>
        /// Gets what is known of a device model; null for a model the program does not know.
        /// </summary>
        public TargetInfo GetTargetInfo(int family, int model)
        {
            var familyElement = targets.Elements("family").FirstOrDefault(f => Number(f, "id") == family);
            var modelElement = familyElement?.Elements("model").FirstOrDefault(m => Number(m, "id") == model);
            if (modelElement == null)
                return null;

            return new TargetInfo
            {
                Identity = new TargetIdentity
                {
                    Family = new TargetItem { Id = family, Name = (string)familyElement.Attribute("name") },
                    Model = new TargetItem { Id = model, Name = (string)modelElement.Attribute("name") },
                    BoardSizes = modelElement.Elements("boardsize").Select(b => new TargetItem { Id = (int)Number(b, "id"), Name = (string)b.Attribute("name") }).ToArray(),
                },
                Sizes = new ApplicationSizesInfo(Number(modelElement, "rom"), Number(modelElement, "input"), Number(modelElement, "output"), Number(modelElement, "memory"), Number(modelElement, "retain")),
            };
        }

        private static uint Number(XElement element, string attribute) => uint.Parse((string)element.Attribute(attribute), CultureInfo.InvariantCulture);
    }
}
