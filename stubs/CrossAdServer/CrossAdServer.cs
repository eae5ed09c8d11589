// Stand-in for the cross-promotion server: on the loopback it lists a few ads, serves their images and takes event batches.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace CrossAd.Server
{
    /// <summary>
    /// Start() listens on 127.0.0.1 at a free port; point CrossAdSetting.ServerUrl at Url.
    /// GET crossad/list answers the ad list (JSON), GET asset/NAME an image, POST crossad/event
    /// keeps the posted batch in EventBatches.
    /// </summary>
    public sealed class CrossAdServer : IDisposable
    {
        private static readonly Dictionary<string, byte[]> Assets = new Dictionary<string, byte[]>
        {
            { "native.png", Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAHgAAAA8CAIAAAAiz+n/AAAAZ0lEQVR42u3QQQkAAAgEsOuPnb0W4mOwBMtOOKBAtGhEixatQLRoRIsWbUG0aESLFo1o0YgWLRrRohEtWjSiRSNatGhEi0a0aNGIFo1o0aIRLRrRokUjWjSiRYtGtGhEixaNaNGIfqaVemfm2P+elAAAAABJRU5ErkJggg==") },
            { "native.gif", Convert.FromBase64String("R0lGODlhEAAQAPEAAP/IACh4/////wAAACH/C05FVFNDQVBFMi4wAwEAAAAh+QQAMgAAACwAAAAAEAAQAAACkQQIMGFCgAATJgQIMGFCgAATJgQIMGFCgAATJgQIMGFCgAATJkyYECDAhAkBAkyYECDAhAkBAkyYECDAhAkBAkyYECDAhAkBAgQIMGFCgAATJgQIMGFCgAATJgQIMGFCgAATJgQIMGFCgAATJkyYECDAhAkBAkyYECDAhAkBAkyYECDAhAkBAkyYECDAhAkBAgUAIfkEADIAAAAsAAAAABAAEAAAApFMmBAgwIQJAQJMmBAgwIQJAQJMmBAgwIQJAQJMmBAgwIQJAQIECDBhQoAAEyYECDBhQoAAEyYECDBhQoAAEyYECDBhQoAAEyZMmBAgwIQJAQJMmBAgwIQJAQJMmBAgwIQJAQJMmBAgwIQJAQIECDBhQoAAEyYECDBhQoAAEyYECDBhQoAAEyYECDBhQoAAEyYFADs=") },
            { "inter1.png", Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAACQAAABACAIAAAD9B0KDAAAAN0lEQVR42u3NMQ0AAAgDsClBGOqQigvC0aR/U9NnIpPJZDKZTCaTyWQymUwmk8lkMplMJpP9zhbbXNiI2W7ESwAAAABJRU5ErkJggg==") },
            { "inter2.png", Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAACQAAABACAIAAAD9B0KDAAAAN0lEQVR42u3NMQ0AAAgDsMlBIhKRhQvC0aR/M9VnIpPJZDKZTCaTyWQymUwmk8lkMplMJpP9zhYGoqi13awL+gAAAABJRU5ErkJggg==") },
        };

        private const string AdList = "[" +
            "{\"Name\":\"Puzzle Garden\",\"Url\":\"market://details?id=com.example.puzzlegarden\",\"Type\":\"NativeAd\",\"AssetList\":[{\"Type\":\"StaticImage\",\"Url\":\"{0}asset/native.png\"}]}," +
            "{\"Name\":\"Bubble Orbit\",\"Url\":\"market://details?id=com.example.bubbleorbit\",\"Type\":\"NativeAd\",\"AssetList\":[{\"Type\":\"Gif\",\"Url\":\"{0}asset/native.gif\"}]}," +
            "{\"Name\":\"Puzzle Garden\",\"Url\":\"market://details?id=com.example.puzzlegarden\",\"Type\":\"Interstitial\",\"AssetList\":[{\"Type\":\"StaticImage\",\"Url\":\"{0}asset/inter1.png\"},{\"Type\":\"StaticImage\",\"Url\":\"{0}asset/inter2.png\"}]}" +
            "]";

        private readonly HttpListener _listener = new HttpListener();
        private readonly List<string> _eventBatches = new List<string>();

        /// <summary>Base address, ending in "/".</summary>
        public string Url { get; private set; }

        /// <summary>The JSON bodies posted to crossad/event, in order.</summary>
        public List<string> EventBatches
        {
            get { lock (_eventBatches) return new List<string>(_eventBatches); }
        }

        public static CrossAdServer Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return new CrossAdServer("http://127.0.0.1:" + port + "/");
        }

        private CrossAdServer(string url)
        {
            Url = url;
            _listener.Prefixes.Add(url);
            _listener.Start();
            var thread = new Thread(Serve) { IsBackground = true, Name = "CrossAdServer" };
            thread.Start();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            string path = request.Url.AbsolutePath.TrimStart('/');
            byte[] body;
            byte[] asset;
            if (path == "crossad/list")
            {
                body = Encoding.UTF8.GetBytes(AdList.Replace("{0}", Url));
                response.ContentType = "application/json";
            }
            else if (path == "crossad/event" && request.HttpMethod == "POST")
            {
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    string batch = reader.ReadToEnd();
                    lock (_eventBatches) _eventBatches.Add(batch);
                }
                body = Encoding.UTF8.GetBytes("{\"Code\":0}");
                response.ContentType = "application/json";
            }
            else if (path.StartsWith("asset/") && Assets.TryGetValue(path.Substring(6), out asset))
            {
                body = asset;
                response.ContentType = path.EndsWith(".gif") ? "image/gif" : "image/png";
            }
            else
            {
                body = new byte[0];
                response.StatusCode = 404;
            }
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
