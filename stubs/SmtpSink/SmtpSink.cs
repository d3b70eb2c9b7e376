// A stand-in for an SMTP server (the mail server the notification code sends to): it accepts SMTP on 127.0.0.1
// and stores each received mail as <n>.eml in a folder, numbered on from the mails already there. Run: SmtpSink.exe <port> <folder>, or new SmtpSink(port, folder).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public sealed class SmtpSink : IDisposable
{
    private readonly TcpListener mListener;
    private readonly string mFolder;
    private int mCount;

    public SmtpSink(int port, string folder)
    {
        mFolder = folder;
        Directory.CreateDirectory(folder);
        mCount = Directory.GetFiles(folder, "*.eml").Length;
        mListener = new TcpListener(IPAddress.Loopback, port);
        mListener.Start();
        new Thread(Accept) { IsBackground = true }.Start();
    }

    public int Port { get { return ((IPEndPoint)mListener.LocalEndpoint).Port; } }

    private void Accept()
    {
        try
        {
            while (true)
            {
                TcpClient client = mListener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }
        catch (SocketException) { } // stopped
        catch (ObjectDisposedException) { }
    }

    private void Serve(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
            writer.WriteLine("220 127.0.0.1 SmtpSink");
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                string verb = line.Split(' ')[0].ToUpperInvariant();
                if (verb == "DATA")
                {
                    writer.WriteLine("354 end with <CRLF>.<CRLF>");
                    var mail = new StringBuilder();
                    while ((line = reader.ReadLine()) != null && line != ".")
                        mail.AppendLine(line.StartsWith("..") ? line.Substring(1) : line);
                    string file = Path.Combine(mFolder, Interlocked.Increment(ref mCount) + ".eml");
                    File.WriteAllText(file + ".part", mail.ToString());
                    File.Move(file + ".part", file);
                    writer.WriteLine("250 OK");
                }
                else if (verb == "QUIT") { writer.WriteLine("221 Bye"); return; }
                else if (verb == "EHLO" || verb == "HELO" || verb == "MAIL" || verb == "RCPT" || verb == "RSET" || verb == "NOOP")
                    writer.WriteLine("250 OK");
                else
                    writer.WriteLine("502 Command not implemented");
            }
        }
    }

    public void Dispose()
    {
        mListener.Stop();
    }

    public static void Main(string[] args)
    {
        using (var sink = new SmtpSink(int.Parse(args[0]), args[1]))
        {
            Console.WriteLine("SmtpSink listening on 127.0.0.1:" + sink.Port + ", mails go to " + Path.GetFullPath(args[1]));
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
