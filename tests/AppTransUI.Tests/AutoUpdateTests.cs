/*
 * Tests AutoUpdate.DownFile against an HttpListener on the loopback address, at a port chosen by
 * FreePort. StartServer answers each request on a background loop according to its path: the full
 * five-byte body, a response aborted after 5 of 100000 promised bytes, or 404. Download calls
 * DownFile on the singleton and returns its out status, so the tests compare UpdateStatueEnum
 * values: Success, ServerRespondError for 404, Failed for a cut body, and NetworkNotAllowAccess
 * when nothing listens on the port.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using AppTransUI.Utilities;
using Xunit;

namespace AppTransUI.Tests
{
    /// <summary>
    /// Downloading the update from a server on this machine.
    /// </summary>
    public class AutoUpdateTests
    {
        private static readonly byte[] Body = { 1, 2, 3, 4, 5 };

        /// <summary>
        /// Port 0 makes the OS pick a free port; the listener is stopped before returning so that
        /// StartServer can bind the port, or so that nothing answers on it.
        /// </summary>
        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Serves Body at /setup.exe and 404 elsewhere until disposed.
        /// </summary>
        private static HttpListener StartServer(int port)
        {
            HttpListener server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            // GetContext blocks until a request arrives; when the using block disposes the
            // listener, GetContext throws HttpListenerException and the loop returns.
            Task.Run(() =>
            {
                while (server.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = server.GetContext();
                    }
                    catch (HttpListenerException)
                    {
                        return;
                    }
                    if (context.Request.Url.AbsolutePath == "/setup.exe")
                    {
                        context.Response.OutputStream.Write(Body, 0, Body.Length);
                    }
                    else if (context.Request.Url.AbsolutePath == "/cut.exe")
                    {
                        // The connection drops after part of the promised body.
                        context.Response.ContentLength64 = 100000;
                        context.Response.OutputStream.Write(Body, 0, Body.Length);
                        // Abort resets the connection, so the client gets 5 bytes where 100000
                        // were announced.
                        context.Response.Abort();
                        // Skips Close, since Abort has already ended the response.
                        continue;
                    }
                    else
                    {
                        // The status is sent by the Close below, with an empty body.
                        context.Response.StatusCode = 404;
                    }
                    // Close sends the response; without it the client would wait for the body to
                    // end.
                    context.Response.Close();
                }
            });
            return server;
        }

        private static UpdateStatueEnum Download(string uri, string file)
        {
            UpdateStatueEnum response;
            // DownFile takes the file path before the URI, the reverse of Download's parameters.
            AutoUpdate.getInstence().DownFile(file, uri, out response);
            return response;
        }

        [Fact]
        public void DownloadedBodyLandsInTheFile()
        {
            int port = FreePort();
            string file = Path.Combine(Path.GetTempPath(), "AppTransUI.Tests.setup.exe");
            // Left by an earlier, longer download: the new body replaces it.
            File.WriteAllBytes(file, new byte[] { 9, 9, 9, 9, 9, 9, 9, 9 });
            using (HttpListener server = StartServer(port))
            {
                Assert.Equal(UpdateStatueEnum.Success, Download("http://127.0.0.1:" + port + "/setup.exe", file));
            }
            // The file holds exactly the five new bytes, not the eight old ones, so DownFile
            // truncates the existing file instead of writing over its start.
            Assert.Equal(Body, File.ReadAllBytes(file));
            File.Delete(file);
        }

        [Fact]
        public void FailedDownloadsAreTold()
        {
            int port = FreePort();
            string file = Path.Combine(Path.GetTempPath(), "AppTransUI.Tests.missing.exe");
            using (HttpListener server = StartServer(port))
            {
                Assert.Equal(UpdateStatueEnum.ServerRespondError, Download("http://127.0.0.1:" + port + "/missing.exe", file));
                Assert.Equal(UpdateStatueEnum.Failed, Download("http://127.0.0.1:" + port + "/cut.exe", file));
                // Deleted while still inside the using block, so the last download starts with no
                // file present.
                File.Delete(file);
            }
            // A fresh port with no listener makes the connection fail, which DownFile reports as
            // NetworkNotAllowAccess.
            Assert.Equal(UpdateStatueEnum.NetworkNotAllowAccess, Download("http://127.0.0.1:" + FreePort() + "/setup.exe", file));
            // On that failure DownFile leaves no file behind.
            Assert.False(File.Exists(file));
        }
    }
}
