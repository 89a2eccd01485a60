/*
 * Static helpers for the mobile app: full-screen log viewing, content-manager access and update
 * checks for locally managed packages, upload of crash logs and device system errors, PDF export
 * of text, version comparison, and small file and platform queries. GetContentAccess supplies the
 * environment, tenant and token that CheckForCloudUpdates passes to the package provider. Both
 * upload methods send files through TryUploadFile and delete local copies only after a successful
 * upload. Most UI work resolves its services from IoC.Instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ObvaVex.CloudServices;
using ObvaVex.Commissioning.DataModels;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.Services;
using ObvaVex.Commissioning.Mobile.Services.Contracts;
using ObvaVex.Utils;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Commissioning.ViewModels;
using ObvaVex.Commissioning.Resources;
using Xamarin.Essentials;
using ObvaVex.Components.Services;
using Xamarin.Forms;
using Newtonsoft.Json;
using ObvaVex.Components.Commands;

namespace ObvaVex.Commissioning.Mobile.Utils
{
  /// <summary>
  /// Provides mobile app specific utilities.
  /// </summary>
  public static class ApplicationUtils
  {
    /// <summary>
    /// Start a log monitoring in full screen.
    /// </summary>
    public static LogManagementViewModel StartFullscreen(string presetList = null)
    {
      LogManagementViewModel viewModel = IoC.Instance.Resolve<LogManagementViewModel>();

      LoadingOperation loading = new LoadingOperation(ApplicaStrings.PleaseWait, ApplicaStrings.Loading, 0, -1);
      // Runs the setup inside the loading service's operation and blocks on it with GetResult, so
      // the view model is fully prepared when it is returned. A blank preset list leaves
      // PresetFilter unchanged, while "a;b" becomes the filters "a" and "b".
      IoC.Instance.Resolve<ILoadingService>().ExecuteOperationAsync(loading, () =>
      {
        if (!string.IsNullOrWhiteSpace(presetList))
          viewModel.PresetFilter = presetList.Split(new char[] { ';' });
         
        viewModel.IsFirstLoad = false;
        viewModel.ExecuteFullscreen();
        viewModel.InitializeData(null);
        viewModel.CmdExecuteFullscreenOut = new DelegateCommand(viewModel.FullscreenOutBack);
        viewModel.IsFullScreenOut = false;
      }).GetAwaiter().GetResult();
      return viewModel;
    }


    /// <summary>
    /// Gets the content manager's environment and tenant, and a token: the stored one, renewed when it has expired, else
    /// the app's own account's.
    /// </summary>
    public static async Task<(string Environment, string Tenant, string Token)> GetContentAccess()
    {
      MobileSettingsService registryService = new MobileSettingsService();
      registryService.TryGetValue<string>("ContentEnvironment", out string environment);
      registryService.TryGetValue<string>("ContentTenant", out string tenant);
      registryService.TryGetValue<string>("ContentUser", out string username);
      registryService.TryGetValue<string>("ContentPassword", out string password);
      registryService.TryGetValue<string>("ContentToken", out string token);

      DefaultPlatformService platformService = new DefaultPlatformService();

      // A stored token is kept until its JWT expiry date passes UtcNow, and is then renewed with
      // the stored tenant and credentials. With no stored token, the app's default account logs in
      // instead. In both cases the environment and tenant returned are the stored values.
      if (!string.IsNullOrWhiteSpace(token)) {
        DateTime validityDate = MobileWorkspace.GetJwtExpirationDate(token);
        if (validityDate < DateTime.UtcNow)
          token = await MobileWorkspace.ArmillaLogin(registryService, platformService, null, tenant, username, password, false);
      } else {
        token = await MobileWorkspace.ArmillaLogin(registryService, platformService, null, ApplicationConstants.ArmillaDefaultTenant, ApplicationConstants.ArmillaDefaultUsername, ApplicationConstants.ArmillaDefaultPassword, true);
      }
      return (environment, tenant, token);
    }

    /// <summary>
    /// Checks each locally managed package for a newer version on the content server and returns
    /// whether the user should be told. Any exception stops the loop and returns the flag as it
    /// stands.
    /// </summary>
    public static async Task<bool> CheckForCloudUpdates(bool skipCheck)
    {
      bool shouldNotify = false;

      try {
        List<WorkspacePathsProvider> paths = WorkspacePackageProvider.GetAllLocalManagedPaths();
        foreach (WorkspacePathsProvider path in paths) {
          ProductManifest manifest = ProductManifest.Load(path.ManifestFilePath);
          if (manifest == null)
            manifest = ProductManifest.Load(path.PackageInfoFilePath);

          MobileSettingsService registryService = new MobileSettingsService();
          DefaultPlatformService platformService = new DefaultPlatformService();
          (string environment, string tenant, string token) = await GetContentAccess();

          (bool newVersionFound, int newVersion) = await WorkspacePackageProvider.UpdateAvailable(path, environment, tenant, token);
          if (newVersionFound) {
            //Notify only one time
            registryService.TryGetValue<int>(RegistryKeys.GetProductKey("ContentUpdateCheck", path.OemId, path.ProductId, path.ProjectVersion), out int registerVersion, 0);
            // The last announced version is stored per OEM, product and project version, read as 0
            // when absent, so each new version raises the flag once. A stored 5 and a server
            // version of 6 notifies and stores 6; a later check that finds 6 again does not
            // notify.
            if (registerVersion != newVersion) {
              shouldNotify = true;
              registryService.TrySetValue<int>(RegistryKeys.GetProductKey("ContentUpdateCheck", path.OemId, path.ProductId, path.ProjectVersion), newVersion);
            }

            var connectivityService = new DefaultConnectivityProfilesService();
            if (WorkspaceDesignerViewModel.IsEnabledAutoPacketUpdate(registryService, connectivityService)) {
              var workspace = IoC.Instance.Resolve<WorkspaceDesignerViewModel>();
              // With automatic packet updates enabled, the package is downloaded at once when
              // skipCheck is set or the workspace has no connection. The notification flag is then
              // cleared, because the update is applied rather than offered.
              if (skipCheck || workspace.ConnectionType == ConnectionType.None) {
                shouldNotify = false;
                await WorkspacePackageProvider.EnsureWorkspacePackage(platformService, path, null, true, ApplicationUtils.GetDeviceIdiom(), MobileWorkspace.CustomGetCategoryTargetToDownload(), MobileWorkspace.CustomGetCategoriesToDownload(), MobileWorkspace.CustomGetLanguagesToDownload(),
                  environment, tenant, token);
              }
            }
          }
        }
      } catch (Exception) { }

      return shouldNotify;
    }

    public static async Task<bool> UploadCrashLogs()
    {
      // Get list of logs and upload them one by one
      string rootDir = PathUtils.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), Constants.FOLDER_CRASH_LOGS);
      if (!Directory.Exists(rootDir))
        return true;

      // Sorting by full path keeps the upload order stable across subfolders.
      List<string> logFiles = Directory.GetFiles(rootDir, "*.txt", SearchOption.AllDirectories).OrderBy((f) => f).ToList();
      if (logFiles == null || logFiles.Count == 0)
        return true;

      bool success = true;
      
      foreach (string logFilePath in logFiles)
      {
        // The remote path mirrors the file's place under the root: Substring(rootDir.Length + 1)
        // drops the root and its separator, so root/2/log.txt is sent to the crash-log folder as
        // 2/log.txt.
        if (await TryUploadFile(logFilePath, PathUtils.Combine(Constants.S3_FOLDER_CRASH_LOGS, logFilePath.Substring(rootDir.Length + 1))))
        {
          // After a successful upload, every file in that folder sharing the log's base name (such
          // as log.txt and log.dmp) is deleted. A failed upload keeps the files for a later call
          // and marks the result false, while the loop goes on.
          foreach (string file in Directory.GetFiles(Path.GetDirectoryName(logFilePath), Path.GetFileNameWithoutExtension(logFilePath) + ".*"))
            File.Delete(file);
        }
        else
        {
          success = false;
        }
      }

      return success;
    }

    public static async Task<bool> UploadDeviceSystemErrors()
    {
      // Get list of systemErrors and upload them one by one
      string rootDir = PathUtils.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "DeviceSystemErrors");
      if (!Directory.Exists(rootDir))
        return true;

      // Only .xml files directly in the folder are taken. Each is uploaded under its file name and
      // deleted only once that upload succeeds.
      List<string> logFiles = Directory.GetFiles(rootDir, "*.xml").ToList();
      if (logFiles == null || logFiles.Count == 0)
        return true;

      bool success = true;
      foreach (string deviceSystemError in logFiles)
      {
        if (!await TryUploadFile(deviceSystemError, PathUtils.Combine(Constants.S3_FOLDER_DEV_SYS_ERRS, Path.GetFileName(deviceSystemError))))
        {
          success = false;
          continue;
        }

        File.Delete(deviceSystemError);
      }

      return success;
    }

    /// <summary>
    /// Remove all invalid characters
    /// </summary>
    /// <param name="nameToCheck">The string to check</param>
    public static string RemoveInvalidCharacters(this string nameToCheck)
    {
      string invalidChars = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
      // Puts the escaped invalid file-name and path characters into one regex character class and
      // strips every match. Null input yields an empty string.
      Regex rg = new Regex(string.Format("[{0}]", Regex.Escape(invalidChars)));
      return rg.Replace(nameToCheck ?? string.Empty, "");
    }

    /// <summary>
    /// Sums the file lengths in the folder and, recursively, in all its subfolders; a tree with no
    /// files gives 0.
    /// </summary>
    public static long DirectorySize(DirectoryInfo directory)
    {
      long size = 0;
      FileInfo[] fileInfos = directory.GetFiles(); 
      foreach (FileInfo fileInfo in fileInfos)
        size += fileInfo.Length;
      
      DirectoryInfo[] subFolderInfos = directory.GetDirectories(); 
      foreach (DirectoryInfo subfolderInfo in subFolderInfos)
        size += DirectorySize(subfolderInfo);
      
      return size;
    }

    public static string GetFontWeight()
    {
      return DeviceInfo.Platform == DevicePlatform.iOS ? "normal" : "bold";
    }

    public static void ExportDocument(string title, string text)
    {
      TaskUtils.DoAction(async () =>
      {
        // Wraps the title and text in an HTML page, using pre-line whitespace so the text's line
        // breaks survive. It is then converted to an A4 PDF with 10 mm margins, named after the
        // app, its version and the title, in the export folder.
        string html = "<html><body style='font:14px/150% Verdana, sans-serif;-webkit-text-size-adjust: 100%'><h1>" + title +
                      "</h1><p style='white-space: pre-line'>" + text + "</p></body></html>";

        string path = null;
        string appVersion = IoC.Instance.Resolve<IPlatformService>().AssemblyVersion;
        path = PathUtils.Combine(CommissioningConstants.ApplicationDataDir, ApplicaStrings.Export, ApplicationConstants.AppName + ' ' + 'v' + appVersion + ' ' + title + ".pdf");

        // On iOS the conversion runs directly; elsewhere it runs inside a loading operation so a
        // wait indicator shows while the PDF is made.
        if (DeviceInfo.Platform == DevicePlatform.iOS) {
          path = await IoC.Instance.Resolve<IToPdfService>()?.ToPdfAsync(html, path, PageSize.IsoA4, PageMargin.CreateInMillimeters(10));
        } else {
          LoadingOperation loading = new LoadingOperation(ApplicaStrings.PleaseWait, ApplicaStrings.Loading, 0, -1);
          await IoC.Instance.Resolve<ILoadingService>()?.ExecuteOperationAsync(loading, async () => {
               path = await IoC.Instance.Resolve<IToPdfService>()?.ToPdfAsync(html, path, PageSize.IsoA4, PageMargin.CreateInMillimeters(10));
            });
        }

        // A null path from the conversion shows an error and ends the export before the export
        // dialog opens.
        if (path == null) {
          await IoC.Instance.Resolve<IPopupService>().ShowMessage(new DialogMessageSettings(ApplicaStrings.UnknownError, ApplicaStrings.Error, DialogMessageType.Error, DialogButton.OK));
          return;
        }

        (string subject, Mobile.ViewModels.DataModel.ExportType choice, (DateTime fromDate, DateTime toDate)?)? resp = await IoC.Instance.Resolve<IPopupService>().ShowExport(new Mobile.ViewModels.DataModel.ExportRequest());
        if (resp == null)
          return;

        switch (resp.Value.choice) 
        {
          case Mobile.ViewModels.DataModel.ExportType.SendEmail:
            TaskUtils.Delay(500);
            // The draft's subject is the PDF's name without the extension, with the PDF as its
            // only attachment and no recipients.
            IoC.Instance.Resolve<IMailSender>().ShowDraft(ApplicationConstants.AppName + ' ' + 'v' + appVersion + ' ' + title, string.Empty, false, new string[0], new string[0], new string[0], new string[] { path });
            break;
          case Mobile.ViewModels.DataModel.ExportType.ShareWith:
            (IoC.Instance.Resolve<IDialogService>() as MobileDialogService).SaveFile(new string[] { path });
            break;
        }
      }, "ExportDocument");
    }
    /// <summary>
    /// Returns zero, a negative or a positive number in the manner of CompareTo. Equal strings, or
    /// two unparsable ones, compare equal, and an unparsable version sorts before any parsable one.
    /// Components are compared in order, and System.Version reports missing ones as -1, so "1.2"
    /// sorts before "1.2.0" because build -1 is less than 0.
    /// </summary>
    public static int CompareVersion(string version1, string version2)
    {
      //Test the obvious case - equal strings
      if (version1 == version2)
      {
        return 0;
      }

      System.Version.TryParse(version1, out Version v1);
      System.Version.TryParse(version2, out Version v2);

      if (v1 == null && v2 == null)
      {
        return 0;
      }
      else if (v1 == null)
      {
        return -1;
      }
      else if (v2 == null)
      {
        return 1;
      }

      //First, check major version
      int result = v1.Major.CompareTo(v2.Major);
      if (result != 0)
      {
        return result;
      }

      //Next, check minor version
      result = v1.Minor.CompareTo(v2.Minor);
      if (result != 0)
      {
        return result;
      }

      //Next, check  build number 
      result = v1.Build.CompareTo(v2.Build);
      if (result != 0)
      {
        return result;
      }

      //Finally, check Revision Number 
      return v1.Revision.CompareTo(v2.Revision);
    }

    /// <summary>
    /// Returns true only when the server answers 200 OK and the JSON reply carries a non-blank
    /// Success value. Any other status, a thrown exception or a failed parse gives false. The
    /// tenant comes from the settings file, with a fixed default when it is not set.
    /// </summary>
    public static async Task<bool> TryUploadFile(string filePath, string destinationFolderName)
    {
      bool success = false;
      try
      {
        using (HttpResponseMessage response = await ContentManagerApi.ExtraUpload(filePath, destinationFolderName, ApplicationSettings.ArmillaPublicTenant ?? "shared.cloud.example"))
        {
          if (response.StatusCode == HttpStatusCode.OK)
          {
            ExtraUploadResponse uploadResponse = JsonConvert.DeserializeObject<ExtraUploadResponse>(await response.Content.ReadAsStringAsync());
            success = !string.IsNullOrWhiteSpace(uploadResponse.Success);
          }
        }
      } catch (Exception) {
        success = false;
      }
      return success;
    }

    /// <summary>
    /// Any idiom other than tablet, including phone and desktop, is reported as mobile.
    /// </summary>
    internal static string GetDeviceIdiom()
    {
      return Device.Idiom != TargetIdiom.Tablet ? "mobile" : "tablet";
    }

  }
}
