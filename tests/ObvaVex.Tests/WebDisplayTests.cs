/*
 * Tests the package web displays served by the app's local web server. Requests are sent over HTTP
 * to TestHost.LocalPort. Each URI the phone opens is caught by redirecting the console, where the
 * platform writes it, while the request runs. openDocument is checked for finding documents by
 * keyword or path, and setAppConfig for changing the UI background colour. The tests also check
 * that bad or unknown input is refused, and that the manuals screen opens the same targets.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Commissioning.Resources;
using Xamarin.Forms;
using Xunit;

namespace ObvaVex.Tests
{
    public class WebDisplayTests
    {
        /// <summary>
        /// One HttpClient is shared by all tests in the class instead of one per request.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient();

        /// <summary>
        /// Runs an action and gives what the phone opened meanwhile (the platform writes each URI it opens on the terminal).
        /// </summary>
        private static async Task<string> Opened(Func<Task> action)
        {
            // Console.Out is process-wide, so the original writer is kept and always restored in
            // the finally, even when the action throws.
            var terminal = Console.Out;
            var screen = new StringWriter();
            Console.SetOut(screen);
            try
            {
                await action();
                return screen.ToString();
            }
            finally
            {
                Console.SetOut(terminal);
            }
        }

        /// <summary>
        /// Posts a request of the web displays to the local web server; gives its answer and what the phone opened meanwhile
        /// (the platform writes each URI it opens on the terminal).
        /// </summary>
        private static async Task<(string answer, string opened)> Post(string endpoint, string body)
        {
            string answer = null;
            // The answer is assigned inside the lambda, so the console capture covers the whole
            // request, including anything opened while the server handles it.
            string opened = await Opened(async () => answer = await (await Client.PostAsync($"http://127.0.0.1:{TestHost.LocalPort}/{endpoint}", new StringContent(body))).Content.ReadAsStringAsync());
            return (answer, opened);
        }

        [Fact]
        public async Task TheHomeServesThePackageWebDisplaysWhichOpenADocumentAndSetTheAppConfig()
        {
            var workspace = TestHost.ConnectWifi();

            // Finds the single WebView on the home page's StackLayout. The casts throw if the home
            // screen has a different layout.
            var web = ((StackLayout)((ContentPage)TestHost.Screen).Content).Children.OfType<WebView>().Single();
            // The served home page must refer to getvar.csv for SP, the CGI call the display reads
            // its value from.
            Assert.Contains("getvar.csv?name=SP", await Client.GetStringAsync(((UrlWebViewSource)web.Source).Url));
            var (answer, opened) = await Post("openDocument", "{\"keyword\":\"manual\"}");
            Assert.Equal("true", answer);
            // The keyword "manual" resolves to the English PDF in the workspace's documents
            // folder.
            Assert.Contains($"Open: file://{workspace.Paths.DocumentsFolder}/manual_en.pdf", opened);
            Assert.Equal("true", (await Post("setAppConfig", "{\"key\":\"background-color\",\"value\":\"#336699\"}")).answer);
            Assert.Equal("#336699", workspace.UIBackgroundColor);
            // The web display shows on it from then on.
            MasterPageViewModel.HomeViewModelFactory().Appear();
            TestHost.WaitFor(() => TestHost.Screen.BackgroundColor == Color.FromHex("#336699"));
        }

        [Fact]
        public void TheWebDisplaySavesAndUploadsTheConfiguration()
        {
            TestHost.ConnectWifi();

            // Clicks the save-configuration button and then types the name "FromTheWebDisplay"
            // into the input dialog and confirms with Ok.
            TestHost.Click(string.Format(ApplicaStrings.SaveConfiguration, CommissioningStrings.Configuration.ToLower()));
            TestHost.Answer<RequestMultipleInputViewModel>(dialog => true, RendarelStrings.Ok, "FromTheWebDisplay");
            // The saved file may land in any subfolder of the cloud data folder, so the search
            // covers every level and expects exactly one match.
            TestHost.WaitFor(() => Directory.GetFiles(TestHost.CloudData, "FromTheWebDisplay.cfg", SearchOption.AllDirectories).Length == 1);
        }

        [Fact]
        public async Task AnHtmlPageAndALinkOpenTheirOwnTargetsByPathOrKeyword()
        {
            var documents = TestHost.ConnectWifi().Paths.DocumentsFolder;

            Assert.Contains($"Open: file://{documents}/help.html", (await Post("openDocument", "{\"path\":\"help.html\"}")).opened);
            // A keyword can point to a web link instead of a file in the package.
            Assert.Contains("Open: https://www.example.com/support", (await Post("openDocument", "{\"keyword\":\"support\"}")).opened);
            // A keyword takes precedence over a path.
            Assert.Contains($"Open: file://{documents}/help.html", (await Post("openDocument", "{\"keyword\":\"help\",\"path\":\"manual_en.pdf\"}")).opened);
        }

        [Fact]
        public async Task TheManualsScreenListsThePackageDocumentsAndOpensTheOneTapped()
        {
            var documents = TestHost.ConnectWifi().Paths.DocumentsFolder;
            TestHost.OpenMenu(ApplicaStrings.Manuals);

            var manuals = TestHost.WaitForScreen<ManualsListViewModel>();
            // The names are sorted before comparing, so the test does not depend on the screen's
            // list order.
            Assert.Equal(new[] { "help.html", "manual_en", "support" }, manuals.Manuals.Select(m => m.Name).OrderBy(n => n));
            Assert.Contains("Open: https://www.example.com/support", await Opened(async () => TestHost.Pick<ManualsListViewModel.ManualAdapter>(m => m.Name == "support")));
            Assert.Contains($"Open: file://{documents}/help.html", await Opened(async () => TestHost.Pick<ManualsListViewModel.ManualAdapter>(m => m.Name == "help.html")));
        }

        [Fact]
        public async Task WhatThePackageDoesNotHaveIsRefused()
        {
            var workspace = TestHost.ConnectWifi();
            workspace.UIBackgroundColor = "#336699";

            // An unknown keyword, a missing file, a path outside the documents folder, an empty
            // object and text that is not JSON must all answer false and open nothing.
            foreach (var body in new[] { "{\"keyword\":\"nothing\"}", "{\"path\":\"missing.pdf\"}", "{\"path\":\"../manifest.xml\"}", "{}", "not json" })
            {
                var (answer, opened) = await Post("openDocument", body);
                Assert.Equal("false", answer);
                Assert.DoesNotContain("Open:", opened);
            }
            // Colour names and malformed hex values are refused, and so is any key other than
            // background-color.
            foreach (var colour in new[] { "teal", "zz" })
                Assert.Equal("false", (await Post("setAppConfig", "{\"key\":\"background-color\",\"value\":\"" + colour + "\"}")).answer);
            Assert.Equal("false", (await Post("setAppConfig", "{\"key\":\"font-size\",\"value\":\"12\"}")).answer);
            // The colour set before the requests must survive all the refused ones.
            Assert.Equal("#336699", workspace.UIBackgroundColor);
            // A path the server does not serve answers 404.
            Assert.Equal(HttpStatusCode.NotFound, (await Client.GetAsync($"http://127.0.0.1:{TestHost.LocalPort}/missing.html")).StatusCode);
        }
    }
}
