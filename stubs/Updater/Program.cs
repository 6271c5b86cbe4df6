// Stand-in for the updater program (calriVioUpdate.exe) that AutoUpdate starts. It serves the pipe
// "DownLoadFile": "ready" is answered "ready"; a plist message with FilePath and URI downloads URI to
// FilePath and is answered with the outcome; "quit" ends the program.
using System;
using System.IO;
using System.IO.Pipes;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace calriVioUpdate
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            // Two instances: the next server stream is made before the answered one is disposed, so a client
            // that connects again at once is not dropped with the old one.
            NamedPipeServerStream pipe = new NamedPipeServerStream("DownLoadFile", PipeDirection.InOut, 2);
            while (true)
            {
                pipe.WaitForConnection();
                StreamReader reader = new StreamReader(pipe, new UTF8Encoding(false));
                StreamWriter writer = new StreamWriter(pipe, new UTF8Encoding(false)) { AutoFlush = true };
                string message = reader.ReadLine();
                if (message == "quit")
                {
                    // Exit at once: under Mono, returning from Main can wait up to a minute for an idle thread-pool
                    // worker that the pipe's accept started.
                    pipe.Dispose();
                    Environment.Exit(0);
                }
                if (message != null)
                {
                    try
                    {
                        writer.WriteLine(message == "ready" ? "ready" : Download(message));
                    }
                    catch (IOException)
                    {
                        // The client went away before the answer.
                    }
                }
                NamedPipeServerStream next = new NamedPipeServerStream("DownLoadFile", PipeDirection.InOut, 2);
                pipe.Dispose();
                pipe = next;
            }
        }

        private static string Download(string message)
        {
            string filePath;
            Uri uri;
            try
            {
                XElement plist = XElement.Parse(message);
                filePath = (string)plist.Element("FilePath");
                uri = new Uri((string)plist.Element("URI"));
            }
            catch (Exception)
            {
                return "BadRequest";
            }
            if (string.IsNullOrEmpty(filePath))
            {
                return "BadRequest";
            }
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile(uri, filePath);
                }
                return "Success";
            }
            catch (WebException ex)
            {
                switch (ex.Status)
                {
                    case WebExceptionStatus.NameResolutionFailure:
                        return "NoNetwork";
                    case WebExceptionStatus.ConnectFailure:
                        return "NetworkNotAllowAccess";
                    case WebExceptionStatus.ProtocolError:
                        return "ServerRespondError";
                    default:
                        return "Failed";
                }
            }
            catch (Exception)
            {
                return "Failed";
            }
        }
    }
}
