// Stand-in for the MISATIX download client's (PDC) local web API that InstallerExecutor (013) calls on localhost:8721.
// GET  /api/1.0/installation/checkForResults: reads the installation result files (*.pdc) InstallerExecutor wrote
//      and answers their names and exit codes;
// POST /api/1.0/installation/updateInstallationStatus: takes the InstallationStatus JSON.
// Every request is recorded (Requests, and a line on stdout). Other paths get 404.
// Run: mono DownloadClientApi.exe [prefix, default http://localhost:8721/]   (stops on Enter or end of input)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace DownloadClientApi
{
    public class DownloadClientApi : IDisposable
    {
        public static readonly string ResultsFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            "MISATIX Inc", "MisatixDownloadClient", "database", "installationResults");

        private readonly HttpListener listener = new HttpListener();

        /// <summary>"METHOD path body" of each request received, in order.</summary>
        public List<string> Requests { get; } = new List<string>();

        public DownloadClientApi(string prefix)
        {
            listener.Prefixes.Add(prefix);
            listener.Start();
            listener.BeginGetContext(OnRequest, null);
        }

        private void OnRequest(IAsyncResult ar)
        {
            HttpListenerContext ctx;
            try { ctx = listener.EndGetContext(ar); listener.BeginGetContext(OnRequest, null); }
            catch (Exception) { return; } // stopped
            string path = ctx.Request.Url.AbsolutePath, body;
            using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
            string record = ctx.Request.HttpMethod + " " + path + " " + body;
            lock (Requests) Requests.Add(record);
            Console.WriteLine(record);

            string answer = "";
            if (ctx.Request.HttpMethod == "GET" && path == "/api/1.0/installation/checkForResults")
                answer = string.Join("\n", Directory.Exists(ResultsFolder)
                    ? Directory.GetFiles(ResultsFolder, "*.pdc").Select(f => Path.GetFileNameWithoutExtension(f)
                        + " exitCode=" + XDocument.Load(f).Root.Element("exitCode").Value)
                    : Enumerable.Empty<string>());
            else if (!(ctx.Request.HttpMethod == "POST" && path == "/api/1.0/installation/updateInstallationStatus"))
                ctx.Response.StatusCode = 404;
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        public void Dispose() { listener.Close(); }

        static void Main(string[] args)
        {
            using (new DownloadClientApi(args.Length > 0 ? args[0] : "http://localhost:8721/"))
            {
                Console.WriteLine("listening; Enter stops");
                Console.ReadLine();
            }
        }
    }
}
