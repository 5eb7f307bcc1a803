// Stand-in for the game's server, db.placements.example (a game's server, not rebuilt): a small
// HTTP server on this machine's loopback that answers a GET by its path from a data folder,
// whatever host name the request names. UseAsProxy points HttpClient.DefaultProxy at it, so the
// game's own URLs reach it unchanged. See README.md.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace GameServer
{
    public sealed class StandInServer : IDisposable
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly string dataFolder;

        public int Port { get; }

        /// <param name="dataFolder">Defaults to the data folder beside this assembly.</param>
        public StandInServer(string dataFolder = null)
        {
            this.dataFolder = Path.GetFullPath(dataFolder ?? Path.Combine(AppContext.BaseDirectory, "data"));
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            _ = AcceptAsync();
        }

        /// <summary>
        /// Sends every HttpClient request of this process through this server.
        /// </summary>
        public void UseAsProxy()
        {
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + Port);
        }

        public void Dispose()
        {
            listener.Stop();
        }

        private async Task AcceptAsync()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }

                _ = ServeAsync(client);
            }
        }

        private async Task ServeAsync(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    string[] requestLine = ((await reader.ReadLineAsync()) ?? string.Empty).Split(' ');
                    while (!string.IsNullOrEmpty(await reader.ReadLineAsync()))
                    {
                    }

                    // A proxy request names the whole URL; a plain one names the path only.
                    string target = requestLine.Length > 1 ? requestLine[1] : "/";
                    string path = Uri.TryCreate(target, UriKind.Absolute, out Uri url) ? url.AbsolutePath : target.Split('?')[0];
                    string file = Path.GetFullPath(Path.Combine(dataFolder, Uri.UnescapeDataString(path).TrimStart('/')));
                    bool found = requestLine[0] == "GET" && file.StartsWith(dataFolder + Path.DirectorySeparatorChar) && File.Exists(file);

                    byte[] body = found ? File.ReadAllBytes(file) : Encoding.ASCII.GetBytes("Not found");
                    string head = $"HTTP/1.1 {(found ? "200 OK" : "404 Not Found")}\r\nContent-Type: text/plain; charset=utf-8\r\n" +
                                  $"Content-Length: {body.Length}\r\nConnection: close\r\n\r\n";
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    await stream.WriteAsync(headBytes, 0, headBytes.Length);
                    await stream.WriteAsync(body, 0, body.Length);
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
