// Engine stand-in (UnityEngine): time, input, screen, application, resources, log, downloads and
// their cache, as the project's callers use them. Input, screen, scenes and assets come from the
// host through EngineHost.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
    public class ExecuteInEditMode : Attribute {
    }

    public class AddComponentMenu : Attribute {
        public AddComponentMenu(string menuName) {
        }
    }

    public class SerializeField : Attribute {
    }

    public class HideInInspector : Attribute {
    }

    public enum KeyCode { Escape = 27, Space = 32, RightArrow = 275, LeftArrow = 276 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Time {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Screen {
        public static int width { get { return EngineHost.screenWidth; } }
        public static int height { get { return EngineHost.screenHeight; } }
    }

    public static class Input {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static Touch[] touchList = new Touch[0];

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
        public static Touch GetTouch(int index) { return touchList[index]; }

        // The mouse follows the first touch, as the engine simulates it on a touch screen.
        public static Vector3 mousePosition {
            get { return touchCount > 0 ? new Vector3(touchList[0].position.x, touchList[0].position.y, 0) : Vector3.zero; }
        }

        public static bool GetMouseButtonDown(int button) { return Mouse(button, TouchPhase.Began, true); }
        public static bool GetMouseButton(int button) { return Mouse(button, TouchPhase.Ended, false); }
        public static bool GetMouseButtonUp(int button) { return Mouse(button, TouchPhase.Ended, true); }

        private static bool Mouse(int button, TouchPhase phase, bool equal) {
            return button == 0 && touchCount > 0 && (touchList[0].phase == phase) == equal;
        }
    }

    public class WaitForSeconds {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    public static class Debug {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine(message); }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    public static class Gizmos {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public static class Resources {
        /// <summary>
        /// What the host registered under that path, or null.
        /// </summary>
        public static Object Load(string path) {
            Object asset;
            return EngineHost.assets.TryGetValue(path, out asset) ? asset : null;
        }
    }

    public static class Application {
        public static int targetFrameRate;

        /// <summary>
        /// isEditor is fixed at false here, unlike Unity, where it is true while the game runs
        /// inside the Editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static string persistentDataPath { get { return EngineHost.persistentDataPath; } }

        /// <summary>
        /// The scene is replaced at the end of the frame.
        /// </summary>
        public static void LoadLevel(string name) {
            EngineHost.pendingScene = name;
        }

        public static void Quit() {
            EngineHost.quit = true;
        }

        /// <summary>
        /// Writes a blank PNG of the screen's size under persistentDataPath.
        /// </summary>
        public static void CaptureScreenshot(string filename) {
            // The file is written at once, unlike Unity, which captures the rendered image at the
            // end of the current frame.
            int w = Screen.width, h = Screen.height;
            MemoryStream pixels = new MemoryStream();
            using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Fastest, true)) {
                z.Write(new byte[(w * 3 + 1) * h]);
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", new byte[] { (byte)(w >> 24), (byte)(w >> 16), (byte)(w >> 8), (byte)w, (byte)(h >> 24), (byte)(h >> 16), (byte)(h >> 8), (byte)h, 8, 2, 0, 0, 0 });
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            File.WriteAllBytes(Path.Combine(persistentDataPath, filename), png.ToArray());
        }

        private static void Chunk(Stream png, string type, byte[] data) {
            byte[] body = new byte[data.Length + 4];
            Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
            data.CopyTo(body, 4);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body) {
                crc ^= b;
                for (int k = 0; k < 8; k++) {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            crc = ~crc;
            int n = data.Length;
            png.Write(new byte[] { (byte)(n >> 24), (byte)(n >> 16), (byte)(n >> 8), (byte)n });
            png.Write(body);
            png.Write(new byte[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc });
        }
    }

    /// <summary>
    /// An HTTP download, begun at once; yielding it in a coroutine waits for its end.
    /// </summary>
    public class WWW : IDisposable {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly string url;
        private readonly int version = -1;
        private Task<HttpResponseMessage> request;
        private byte[] bytes;
        private string failure;

        public WWW(string url) {
            this.url = url;
            request = client.GetAsync(url);
        }

        private WWW(string url, int version, byte[] cached) {
            this.url = url;
            this.version = version;
            bytes = cached;
            if (cached == null) {
                request = client.GetAsync(url);
            }
        }

        /// <summary>
        /// A cached version is served with no request; a download is kept in the cache.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) {
            return new WWW(url, version, Caching.Get(url, version));
        }

        internal void Finish() {
            if (request == null) {
                return;
            }
            try {
                HttpResponseMessage response = request.Result;
                if (response.IsSuccessStatusCode) {
                    bytes = response.Content.ReadAsByteArrayAsync().Result;
                    if (version >= 0) {
                        Caching.Store(url, version, bytes);
                    }
                } else {
                    failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            } catch (Exception e) {
                failure = (e.InnerException ?? e).Message;
            }
            request = null;
        }

        public string error {
            get {
                // Reading error or text waits for the download to end, unlike Unity, which does
                // not block and gives an empty text until the download is done.
                Finish();
                return failure;
            }
        }

        public string text {
            get {
                Finish();
                return bytes == null ? "" : Encoding.UTF8.GetString(bytes);
            }
        }

        /// <summary>
        /// Holds one TextAsset of the downloaded text, named after the file.
        /// </summary>
        public AssetBundle assetBundle {
            get {
                TextAsset asset = new TextAsset();
                asset.text = text;
                asset.name = Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath);
                return new AssetBundle(asset);
            }
        }

        /// <summary>
        /// Dispose does nothing here, so an unfinished request keeps running, unlike Unity, where
        /// disposing a WWW aborts it.
        /// </summary>
        public void Dispose() {
        }
    }

    public class AssetBundle : Object {
        public readonly Object mainAsset;

        internal AssetBundle(Object mainAsset) {
            this.mainAsset = mainAsset;
        }

        public Object Load(string name) {
            return mainAsset.name == name ? mainAsset : null;
        }

        /// <summary>
        /// Unload does nothing here, unlike Unity, which frees the bundle and, when asked, the
        /// objects loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) {
        }
    }

    /// <summary>
    /// Keeps each download as a file in persistentDataPath/Cache, named from its url and version,
    /// so it lasts from one run to the next.
    /// </summary>
    public static class Caching {
        public static bool ready { get { return true; } }

        public static bool IsVersionCached(string url, int version) {
            return File.Exists(FileOf(url, version));
        }

        internal static byte[] Get(string url, int version) {
            string file = FileOf(url, version);
            return File.Exists(file) ? File.ReadAllBytes(file) : null;
        }

        internal static void Store(string url, int version, byte[] bytes) {
            string file = FileOf(url, version);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, bytes);
        }

        private static string FileOf(string url, int version) {
            return Path.Combine(Application.persistentDataPath, "Cache", version + " " + Uri.EscapeDataString(url));
        }
    }
}
