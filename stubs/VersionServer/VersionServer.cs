// Stand-in for the program's version host, which can't be reached: a small proxy on 127.0.0.1
// that answers every https request with the version file it is given, read anew each time. The
// program asks for its fixed https address through a proxy, so a run points it here with
// http_proxy=http://127.0.0.1:PORT; the tunnel it asks for is answered here over TLS, with the
// certificate (a .pfx for versions.example, without a password) that the program must trust.
//
//   mono VersionServer.exe FILE PORT CERTIFICATE
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

public class VersionServer
{
    readonly string _file;
    readonly X509Certificate2 _certificate;
    readonly TcpListener _listener;

    /// <summary>
    /// Port 0 takes a free port; Port tells which.
    /// </summary>
    public VersionServer(string file, int port, string certificate)
    {
        _file = file;
        _certificate = new X509Certificate2(certificate, "");
        _listener = new TcpListener(IPAddress.Loopback, port);
        _listener.Start();
    }

    public int Port { get { return ((IPEndPoint)_listener.LocalEndpoint).Port; } }

    /// <summary>
    /// Serves on a background thread until Stop.
    /// </summary>
    public void Start()
    {
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        _listener.Stop();
    }

    void Serve()
    {
        try
        {
            while (true)
            {
                using (TcpClient client = _listener.AcceptTcpClient())
                {
                    try
                    {
                        Answer(client.GetStream());
                    }
                    catch (Exception ex) when (ex is IOException || ex is AuthenticationException)
                    {
                        // The program did not trust the certificate, or went away.
                        Console.WriteLine(ex.Message);
                    }
                }
            }
        }
        catch (SocketException)
        {
            // Stopped.
        }
        catch (ObjectDisposedException)
        {
            // Stopped.
        }
    }

    /// <summary>
    /// The host speaks https alone: only a request through the tunnel gets the file.
    /// </summary>
    void Answer(Stream stream)
    {
        if (!ReadRequest(stream).StartsWith("CONNECT "))
            return;
        Write(stream, "HTTP/1.1 200 Connection established\r\n\r\n");
        using (var tunnel = new SslStream(stream))
        {
            tunnel.AuthenticateAsServer(_certificate);
            ReadRequest(tunnel);
            byte[] body = File.ReadAllBytes(_file);
            Write(tunnel, "HTTP/1.1 200 OK\r\nContent-Type: text/xml\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            tunnel.Write(body, 0, body.Length);
        }
    }

    /// <summary>
    /// Reads a request's head, byte by byte so that nothing after it is taken.
    /// </summary>
    static string ReadRequest(Stream stream)
    {
        var head = new StringBuilder();
        int next;
        while (!head.ToString().EndsWith("\r\n\r\n") && (next = stream.ReadByte()) >= 0)
            head.Append((char)next);
        Console.Write(head);
        return head.ToString();
    }

    static void Write(Stream stream, string text)
    {
        byte[] bytes = Encoding.ASCII.GetBytes(text);
        stream.Write(bytes, 0, bytes.Length);
    }

    static void Main(string[] args)
    {
        var server = new VersionServer(args[0], int.Parse(args[1]), args[2]);
        Console.WriteLine("Serving " + args[0] + " on 127.0.0.1:" + server.Port);
        server.Serve();
    }
}
