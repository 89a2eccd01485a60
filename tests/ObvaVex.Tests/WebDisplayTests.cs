using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace ObvaVex.Tests
{
    public class WebDisplayTests
    {
        private static readonly HttpClient Client = new HttpClient();

        /// <summary>
        /// Posts a request of the web displays to the local web server; gives its answer and what the phone opened meanwhile
        /// (the platform writes each URI it opens on the terminal).
        /// </summary>
        private static async Task<(string answer, string opened)> Post(string endpoint, string body)
        {
            var terminal = Console.Out;
            var screen = new StringWriter();
            Console.SetOut(screen);
            try
            {
                var response = await Client.PostAsync($"http://127.0.0.1:{TestHost.LocalPort}/{endpoint}", new StringContent(body));
                return (await response.Content.ReadAsStringAsync(), screen.ToString());
            }
            finally
            {
                Console.SetOut(terminal);
            }
        }

        [Fact]
        public async Task TheHomeServesThePackageWebDisplaysWhichOpenADocumentAndSetTheAppConfig()
        {
            var workspace = TestHost.ConnectWifi();

            Assert.Contains("getvar.csv?name=SP", await Client.GetStringAsync($"http://127.0.0.1:{TestHost.LocalPort}/"));
            var (answer, opened) = await Post("openDocument", "{\"keyword\":\"manual\"}");
            Assert.Equal("true", answer);
            Assert.Contains($"Open: file://{workspace.Paths.DocumentsFolder}/manual_en.pdf", opened);
            Assert.Equal("true", (await Post("setAppConfig", "{\"key\":\"background-color\",\"value\":\"#336699\"}")).answer);
            Assert.Equal("#336699", workspace.UIBackgroundColor);
        }

        [Fact]
        public async Task AnHtmlPageAndALinkOpenTheirOwnTargetsByPathOrKeyword()
        {
            var documents = TestHost.ConnectWifi().Paths.DocumentsFolder;

            Assert.Contains($"Open: file://{documents}/help.html", (await Post("openDocument", "{\"path\":\"help.html\"}")).opened);
            Assert.Contains("Open: https://www.example.com/support", (await Post("openDocument", "{\"keyword\":\"support\"}")).opened);
            // A keyword takes precedence over a path.
            Assert.Contains($"Open: file://{documents}/help.html", (await Post("openDocument", "{\"keyword\":\"help\",\"path\":\"manual_en.pdf\"}")).opened);
        }

        [Fact]
        public async Task WhatThePackageDoesNotHaveIsRefused()
        {
            var workspace = TestHost.ConnectWifi();
            workspace.UIBackgroundColor = "#336699";

            foreach (var body in new[] { "{\"keyword\":\"nothing\"}", "{\"path\":\"missing.pdf\"}", "{\"path\":\"../manifest.xml\"}", "{}", "not json" })
            {
                var (answer, opened) = await Post("openDocument", body);
                Assert.Equal("false", answer);
                Assert.DoesNotContain("Open:", opened);
            }
            foreach (var colour in new[] { "teal", "zz" })
                Assert.Equal("false", (await Post("setAppConfig", "{\"key\":\"background-color\",\"value\":\"" + colour + "\"}")).answer);
            Assert.Equal("false", (await Post("setAppConfig", "{\"key\":\"font-size\",\"value\":\"12\"}")).answer);
            Assert.Equal("#336699", workspace.UIBackgroundColor);
            Assert.Equal(HttpStatusCode.NotFound, (await Client.GetAsync($"http://127.0.0.1:{TestHost.LocalPort}/missing.html")).StatusCode);
        }
    }
}
