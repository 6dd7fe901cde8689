// Stand-in for UnityEngine: WWW reading local files (done at once; no image decoding).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly string m_path;
        private Texture2D m_texture;

        public WWW(string url)
        {
            this.url = url;
            m_path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
            if (File.Exists(m_path))
            {
                bytes = File.ReadAllBytes(m_path);
            }
            else
            {
                error = "Couldn't open file " + m_path;
                bytes = new byte[0];
            }
        }

        public string url { get; private set; }
        public byte[] bytes { get; private set; }
        public string error { get; private set; }

        public bool isDone
        {
            get { return true; }
        }

        public override bool keepWaiting
        {
            get { return false; }
        }

        public Texture2D texture
        {
            get
            {
                if (m_texture == null)
                {
                    // One blank Texture2D named after the file is made, kept and reused whatever
                    // the bytes; Unity decodes the image and makes a new texture on each read.
                    m_texture = new Texture2D();
                    m_texture.name = Path.GetFileNameWithoutExtension(m_path);
                }
                return m_texture;
            }
        }

        public Texture2D textureNonReadable
        {
            get { return texture; }
        }

        public void Dispose()
        {
        }
    }
}
