using System.Linq;

namespace ObvaVex.Commissioning
{
    /// <summary>
    /// Builds the keys the settings are kept under.
    /// </summary>
    public static class RegistryKeys
    {
        /// <summary>
        /// Gets the key of a setting that belongs to one product, device or account, from its parts joined
        /// by '.', such as "ContentUpdateCheck.oem.product.1.0"; a null part stays empty.
        /// </summary>
        public static string GetProductKey(params object[] parts) => string.Join(".", parts.Select(p => p?.ToString() ?? string.Empty));
    }
}
