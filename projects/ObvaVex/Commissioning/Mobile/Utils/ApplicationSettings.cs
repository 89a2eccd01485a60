/*
 * Reads the mobile app's settings from an INI file and exposes each value as a static property
 * with a fixed default of false or null. The values are grouped into BLE, ENABLE, ARMILLA and TERA
 * sections. Every property read opens the file anew through Ini, so changes to the file show on
 * the next read.
 */
using System.IO;
using ObvaVex.Commissioning.DataModels;
using ObvaVex.Utils;
using System.Text;

namespace ObvaVex.Commissioning.Mobile.Utils
{
  public static class ApplicationSettings
  {
    private const string BLE_SECTION = "BLE";
    private const string ENABLE_SECTION = "ENABLE";
    private const string ARMILLA_SECTION = "ARMILLA";
    private const string TERA_SECTION = "TERA";

    /// <summary>
    /// Builds an INIFile with no path when the settings file is absent or when construction throws,
    /// so reading a property never depends on the file being present.
    /// </summary>
    private static INIFile Ini
    {
      get
      {
        try
        {
          return new INIFile(File.Exists(WorkspacePathsProvider.ApplicationSettingsPath) ? WorkspacePathsProvider.ApplicationSettingsPath : null) { Encoding = Encoding.UTF8 };
        }
        catch { return new INIFile(null) { Encoding = Encoding.UTF8 }; }
      }
    }

    public static bool EnableFirmwareUpdate => Ini.GetField(ENABLE_SECTION, "FirmwareUpdate", false);

    public static string EnableLanguages => Ini.GetField<string>(ENABLE_SECTION, "Languages", null);

    public static string ArmillaBaseURL => Ini.GetField<string>(ARMILLA_SECTION, "BaseURL", null);

    public static string ArmillaPublicTenant => Ini.GetField<string>(ARMILLA_SECTION, "PublicTenant", null);

    public static string TeraBaseURL => Ini.GetField<string>(TERA_SECTION, "BaseURL", null);

    public static string BleKey => Ini.GetField<string>(BLE_SECTION, "BleKey", null);
  }
}
