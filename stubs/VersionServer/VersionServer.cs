// Stand-in for the program's version host, which can't be reached: a small HTTP server on
// 127.0.0.1 that answers every request with the version file it is given, read anew each time.
// The program asks for its fixed address through a proxy, so a run points it here with
// http_proxy=http://127.0.0.1:PORT.
//
//   mono VersionServer.exe FILE PORT
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class VersionServer
{
    readonly string _file;
    readonly TcpListener _listener;

    /// <summary>
    /// Port 0 takes a free port; Port tells which.
    /// </summary>
    public VersionServer(string file, int port)
    {
        _file = file;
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
                using (NetworkStream stream = client.GetStream())
                {
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    string line;
                    while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                        Console.WriteLine(line);
                    byte[] body = File.ReadAllBytes(_file);
                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/xml\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(body, 0, body.Length);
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

    static void Main(string[] args)
    {
        var server = new VersionServer(args[0], int.Parse(args[1]));
        Console.WriteLine("Serving " + args[0] + " on 127.0.0.1:" + server.Port);
        server.Serve();
    }
}
