/*
 * Opens a document from the workspace documents folder when a request names it, either by keyword
 * or by relative path. For a keyword it reads the JSON index ".filesInfo.txt" in that folder. It
 * takes the first entry whose keywords contain the keyword, preferring a tag for the current UI
 * language, then lang_default, then lang_en, then an entry with no tags. Either way the chosen
 * path is joined to the documents folder and rejected if it resolves outside it. OpenDocument then
 * maps the file's extension to a Manual through ToManual and opens it via the manuals list view
 * model.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ObvaVex.Commissioning.DataModels;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Commissioning.ViewModels;
using ObvaVex.Commissioning.WebServices.Atvise.DataModels.Request;
using ObvaVex.Commissioning.WebServices.Atvise.Services;
using ObvaVex.Utils;
using Newtonsoft.Json;

namespace ObvaVex.Commissioning.Mobile.Services.Atvise
{
    public class OpenDocumentService : BaseOpenDocumentService
    {
        #region METHODS
        /// <summary>
        /// The keyword is checked first, so a request carrying both a keyword and a path ignores
        /// the path. A missing or unreadable index file throws inside the try and becomes false.
        /// </summary>
        protected override bool CreateRequestedViewModel(OpenDocumentRequest openDocumentRequest)
        {
            try
            {
                WorkspaceDesignerViewModel workspace = IoC.Instance.Resolve<WorkspaceDesignerViewModel>();

                if (!string.IsNullOrWhiteSpace(openDocumentRequest.keyword))
                {
                    //Get current application language.
                    string curLang = CultureInfo.DefaultThreadCurrentUICulture.TwoLetterISOLanguageName.ToLowerInvariant();

                    string packetFileInfoStr = File.ReadAllText(Path.Combine(workspace.Paths.DocumentsFolder, ".filesInfo.txt"));
                    DataModels.WorkspacePackageProvider.PacketFileInfoResponse packetFilesInfo = JsonConvert.DeserializeObject<DataModels.WorkspacePackageProvider.PacketFileInfoResponse>(packetFileInfoStr);
                    
                    // Keywords are split on commas and compared exactly, with case and spaces
                    // kept. Tags are lowercased but not trimmed. For example, Keywords
                    // "pump,valve" matches "valve" but not "Valve". Tags "lang_de,x" matches the
                    // first pass when the UI language is "de"; " lang_de" would not.
                    string targetDocument = packetFilesInfo.FileListInfo.FirstOrDefault(info => info.Keywords?.Split(',').Contains(openDocumentRequest.keyword) == true && info.Tags?.Split(',').Any(t => t.ToLowerInvariant() == $"lang_{curLang}") == true)?.PacketPath ??
                        packetFilesInfo.FileListInfo.FirstOrDefault(info => info.Keywords?.Split(',').Contains(openDocumentRequest.keyword) == true && info.Tags?.Split(',').Any(t => t.ToLowerInvariant() == "lang_default") == true)?.PacketPath ??
                        packetFilesInfo.FileListInfo.FirstOrDefault(info => info.Keywords?.Split(',').Contains(openDocumentRequest.keyword) == true && info.Tags?.Split(',').Any(t => t.ToLowerInvariant() == "lang_en") == true)?.PacketPath ??
                        packetFilesInfo.FileListInfo.FirstOrDefault(info => info.Keywords?.Split(',').Contains(openDocumentRequest.keyword) == true && string.IsNullOrWhiteSpace(info.Tags))?.PacketPath;

                    if (targetDocument == null)
                        return false;
                    else
                    {
                        // Packet paths may start with '/'; that slash is removed before joining
                        // with the documents folder.
                        if (targetDocument.StartsWith("/"))
                            targetDocument = targetDocument.Remove(0, 1);
                        string documentPath = PathUtils.Combine(workspace.Paths.DocumentsFolder, targetDocument);
                        // The containment check turns an entry such as "../other/file.pdf" into
                        // false instead of opening it.
                        if (!IsInsideFolder(workspace.Paths.DocumentsFolder, documentPath))
                            return false;
                        return OpenDocument(documentPath);
                    }
                }
                else if (!string.IsNullOrWhiteSpace(openDocumentRequest.path))
                {
                    // The request path is taken as relative to the documents folder and passes the
                    // same containment check as a keyword match.
                    string requestedPath = PathUtils.Combine(workspace.Paths.DocumentsFolder, openDocumentRequest.path);
                    if (!IsInsideFolder(workspace.Paths.DocumentsFolder, requestedPath))
                        return false;
                    return OpenDocument(requestedPath);
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Resolves both paths to full form, so ".." segments count. An empty base means the
        /// current directory. The comparison is ordinal and so case-sensitive.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string filePath)
        {
            string fullBase = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            string fullFile = Path.GetFullPath(filePath);
            // Adding the separator keeps base "/docs" from accepting "/docs2/a.pdf". It also means
            // the folder itself, "/docs", is not counted as inside.
            if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
                fullBase += Path.DirectorySeparatorChar;
            return fullFile.StartsWith(fullBase, StringComparison.Ordinal);
        }

        /// <summary>
        /// Gets the manual of a document by its extension: an HTML page, a PDF file or a link; another file gives a
        /// manual without a name.
        /// </summary>
        public static Manual ToManual(string targetFilePath)
        {
            Manual targetManual = new Manual();

            // The extension is the lowercased text after the last dot. A name with no dot, such as
            // "readme", is compared whole and matches no case.
            switch (targetFilePath.ToLower().Split('.').Last())
            {
                case "htm":
                case "html":
                    // For HTML, Path holds the containing folder and Name the file name. The PDF
                    // and link cases instead store the full file path.
                    targetManual.Type = Manual.ManualType.Folder;
                    targetManual.Name = Path.GetFileName(targetFilePath);
                    targetManual.Path = Path.GetDirectoryName(targetFilePath);
                    break;

                case "pdf":
                    targetManual.Type = Manual.ManualType.Pdf;
                    targetManual.Name = Path.GetFileNameWithoutExtension(targetFilePath);
                    targetManual.Path = targetFilePath;
                    break;

                case "link":
                    targetManual.Type = Manual.ManualType.Url;
                    targetManual.Name = Path.GetFileNameWithoutExtension(targetFilePath);
                    targetManual.Path = targetFilePath;
                    break;
            }
            return targetManual;
        }

        protected bool OpenDocument(string targetFilePath)
        {
            try
            {
                // A missing file, or one of no kind a manual opens, is reported as false.
                if (!File.Exists(targetFilePath) || ToManual(targetFilePath).Name == null)
                    return false;

                //Open document in UI
                ManualsListViewModel.ExecuteOpenPDF(new ManualsListViewModel.ManualAdapter(ToManual(targetFilePath)));
                // True means the open call returned without throwing. ToManual runs twice: once
                // for the check and once to build the manual that is opened.
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
