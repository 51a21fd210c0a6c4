// Stands in for the internet: one proxy on 127.0.0.1 answering plain HTTP and HTTPS (CONNECT) for the stand-in sites.
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Internet
{
    public static class Program
    {
        private static Certs _certs;
        private static Sites _sites;

        public static async Task<int> Main(string[] args)
        {
            var state = args.Length == 2 && args[0] == "--state" ? args[1] : null;
            if (state == null)
            {
                Console.Error.WriteLine("usage: Internet --state DIR");
                return 2;
            }
            Directory.CreateDirectory(state);
            _certs = new Certs();
            _sites = new Sites(AppContext.BaseDirectory);
            File.WriteAllText(Path.Combine(state, "ca.pem"), _certs.CaPem);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            File.WriteAllText(Path.Combine(state, "port.tmp"), port.ToString());
            File.Move(Path.Combine(state, "port.tmp"), Path.Combine(state, "port"), true);
            Console.WriteLine("listening on 127.0.0.1:" + port);
            while (true)
            {
                var client = await listener.AcceptTcpClientAsync();
                _ = Task.Run(() => Serve(client));
            }
        }

        private static async Task Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    Stream stream = client.GetStream();
                    var head = await ReadHead(stream);
                    if (head == null)
                    {
                        return;
                    }
                    var parts = head[0].Split(' ');
                    if (parts.Length < 3)
                    {
                        return;
                    }
                    string scheme = "http";
                    string host;
                    string target = parts[1];
                    if (parts[0] == "CONNECT")
                    {
                        host = parts[1].Split(':')[0].ToLowerInvariant();
                        await Write(stream, "HTTP/1.1 200 Connection established\r\n\r\n");
                        var ssl = new SslStream(stream, false);
                        // A real CONNECT proxy only relays the encrypted bytes, but this one ends
                        // TLS itself with the certificate from _certs.For(host), so clients must
                        // trust the ca.pem written at start.
                        await ssl.AuthenticateAsServerAsync(_certs.For(host));
                        stream = ssl;
                        scheme = "https";
                        head = await ReadHead(stream);
                        if (head == null)
                        {
                            return;
                        }
                        parts = head[0].Split(' ');
                        target = parts[1];
                    }
                    else if (target.StartsWith("http://"))
                    {
                        host = new Uri(target).Host;
                        var slash = target.IndexOf('/', 7);
                        target = slash >= 0 ? target.Substring(slash) : "/";
                    }
                    else
                    {
                        return; // only proxy requests
                    }
                    var reply = _sites.Answer(scheme, host, target);
                    Console.WriteLine($"{parts[0]} {scheme}://{host}{target} -> {reply.Status}");
                    var sb = new StringBuilder();
                    sb.Append($"HTTP/1.1 {reply.Status} {(reply.Status == 200 ? "OK" : reply.Status == 302 ? "Found" : "Not Found")}\r\n");
                    sb.Append($"Content-Type: {reply.Type}\r\n");
                    sb.Append($"Content-Length: {reply.Body.Length}\r\n");
                    if (reply.Location != null)
                    {
                        sb.Append($"Location: {reply.Location}\r\n");
                    }
                    sb.Append("Connection: close\r\n\r\n");
                    await Write(stream, sb.ToString());
                    if (parts[0] != "HEAD")
                    {
                        await stream.WriteAsync(reply.Body);
                    }
                    await stream.FlushAsync();
                    if (stream is SslStream done)
                    {
                        await done.ShutdownAsync();
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("connection failed: " + e.Message);
                }
            }
        }

        // Reads the request line and headers, one byte at a time so nothing after them is taken.
        private static async Task<string[]> ReadHead(Stream stream)
        {
            var bytes = new MemoryStream();
            var one = new byte[1];
            while (bytes.Length < 65536)
            {
                if (await stream.ReadAsync(one) == 0)
                {
                    return null;
                }
                bytes.WriteByte(one[0]);
                var n = bytes.Length;
                var b = bytes.GetBuffer();
                if (n >= 4 && b[n - 4] == '\r' && b[n - 3] == '\n' && b[n - 2] == '\r' && b[n - 1] == '\n')
                {
                    return Encoding.UTF8.GetString(b, 0, (int)n - 4).Split("\r\n");
                }
            }
            return null;
        }

        private static Task Write(Stream stream, string text) => stream.WriteAsync(Encoding.UTF8.GetBytes(text)).AsTask();

    }
}
