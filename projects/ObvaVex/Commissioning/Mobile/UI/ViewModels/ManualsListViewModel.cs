using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObvaVex.Commissioning.DataModels;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.Services.Atvise;
using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;
using Xamarin.Forms;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// The manuals of the connected device's package.
    /// </summary>
    public class ManualsListViewModel : BaseMobileNavigableViewModel
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public ManualsListViewModel()
        {
            PageTitle = ApplicaStrings.Manuals;
        }

        /// <summary>
        /// Gets the documents of the connected device's package that can be opened: PDF files, HTML pages and links.
        /// </summary>
        public List<ManualAdapter> Manuals => Directory.Exists(MobileWorkspace.Paths?.DocumentsFolder)
            ? Directory.GetFiles(MobileWorkspace.Paths.DocumentsFolder).Select(OpenDocumentService.ToManual).Where(m => m.Name != null).Select(m => new ManualAdapter(m)).ToList()
            : new List<ManualAdapter>();

        /// <summary>
        /// Opens a manual with the phone's viewer: a PDF file, the page of a folder, or the web address a link file holds.
        /// </summary>
        public static void ExecuteOpenPDF(ManualAdapter manual)
        {
            Manual m = manual.Manual;
            Device.OpenUri(m.Type == Manual.ManualType.Url ? new Uri(File.ReadAllText(m.Path).Trim())
                : new Uri("file://" + (m.Type == Manual.ManualType.Folder ? Path.Combine(m.Path, m.Name) : m.Path)));
        }

        /// <summary>
        /// A manual as the list shows it.
        /// </summary>
        public class ManualAdapter
        {
            /// <summary>
            /// Class constructor.
            /// </summary>
            public ManualAdapter(Manual manual)
            {
                Manual = manual;
            }

            /// <summary>Gets the manual.</summary>
            public Manual Manual { get; }

            /// <summary>Gets the name shown.</summary>
            public string Name => Manual.Name;
        }
    }
}
