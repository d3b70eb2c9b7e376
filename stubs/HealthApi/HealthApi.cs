// Stand-in for the DAVIE4 installer's health-check web API (EU and NA), which InstallerPreconditionsChecker (024)
// calls with GET (its settings urlHealthCheckApiEU/NA point here). GET /api/health/eu or /api/health/na answers
// 200 with the region and the stand-in's uptime; anything else gets 404. Every request is recorded (Requests,
// and a line on stdout).
// Run: mono HealthApi.exe [prefix, default http://127.0.0.1:8722/]   (stops on Enter or end of input)
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Text;

namespace HealthApi
{
    public class HealthApi : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Stopwatch uptime = Stopwatch.StartNew();

        /// <summary>"METHOD path" of each request received, in order.</summary>
        public List<string> Requests { get; } = new List<string>();

        public HealthApi(string prefix = "http://127.0.0.1:8722/")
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
            string path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
            lock (Requests) Requests.Add(ctx.Request.HttpMethod + " " + path);
            Console.WriteLine(ctx.Request.HttpMethod + " " + path);
            string answer = "";
            if (ctx.Request.HttpMethod == "GET" && (path == "/api/health/eu" || path == "/api/health/na"))
                answer = "Healthy " + path.Substring(path.Length - 2).ToUpperInvariant() + ", up " + (int)uptime.Elapsed.TotalSeconds + " s";
            else
                ctx.Response.StatusCode = 404;
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        public void Dispose() { listener.Close(); }

        static void Main(string[] args)
        {
            using (new HealthApi(args.Length > 0 ? args[0] : "http://127.0.0.1:8722/"))
            {
                Console.WriteLine("listening; Enter stops");
                Console.ReadLine();
            }
        }
    }
}
