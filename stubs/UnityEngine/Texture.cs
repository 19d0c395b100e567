// Stand-in for the Unity engine's Texture, Texture2D, Sprite and WWW: images are kept as the bytes given; nothing is decoded or downloaded.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public sealed class Texture2D : Texture
    {
        byte[] data;

        public Texture2D(int w, int h)
        {
            width = w;
            height = h;
        }

        // Keeps the bytes; a PNG's header gives the texture its size, as loading does in the engine.
        public bool LoadImage(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0) return false;
            data = bytes;
            if (IsPng(bytes) && bytes.Length >= 24)
            {
                width = BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(16));
                height = BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(20));
            }
            return true;
        }

        // The PNG loaded, or a blank (transparent) PNG of the texture's size.
        public byte[] EncodeToPNG()
        {
            if (data != null && IsPng(data)) return data;
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] ihdr = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(ihdr, width);
            BinaryPrimitives.WriteInt32BigEndian(ihdr.AsSpan(4), height);
            ihdr[8] = 8;
            ihdr[9] = 6;
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Fastest))
            {
                byte[] row = new byte[width * 4 + 1];
                for (int y = 0; y < height; y++) zs.Write(row);
            }
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static bool IsPng(byte[] b) { return b.Length > 8 && b[0] == 137 && b[1] == 80 && b[2] == 78 && b[3] == 71; }

        static void Chunk(Stream s, string type, byte[] body)
        {
            byte[] b = new byte[body.Length + 12];
            BinaryPrimitives.WriteInt32BigEndian(b, body.Length);
            Encoding.ASCII.GetBytes(type).CopyTo(b, 4);
            body.CopyTo(b, 8);
            uint c = 0xFFFFFFFF;
            for (int i = 4; i < b.Length - 4; i++)
            {
                c ^= b[i];
                for (int k = 0; k < 8; k++) c = (c >> 1) ^ (0xEDB88320 & (0 - (c & 1)));
            }
            BinaryPrimitives.WriteUInt32BigEndian(b.AsSpan(b.Length - 4), ~c);
            s.Write(b);
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D t, Rect r, Vector2 pivot) { return new Sprite { texture = t, rect = r }; }
    }

    // A file:// URL is read from disk; any other URL gives no data (a blank 8x8 texture, as a failed image gives).
    // Done at once; a coroutine yielding it goes on in the next frame.
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        int frame = Time.frameCount;

        public WWW(string url)
        {
            this.url = url;
            bytes = new byte[0];
            if (url.StartsWith("file://"))
            {
                try { bytes = File.ReadAllBytes(new Uri(url).LocalPath); }
                catch (Exception e) { error = e.Message; }
            }
        }

        public string url { get; private set; }
        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return true; } }
        public override bool keepWaiting { get { return Time.frameCount == frame; } }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(8, 8);
                t.LoadImage(bytes);
                return t;
            }
        }

        public void Dispose() { }
    }
}
