// Stand-in for WWW (reads a file:// URL or a path on this machine; a coroutine that yields it resumes
// on the next frame) and for the UnityEngine.Networking namespace that the scripts' using lines name.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        readonly byte[] data;
        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
            data = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
        }

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(data);
                return t;
            }
        }

        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    class Namespace { }
}
