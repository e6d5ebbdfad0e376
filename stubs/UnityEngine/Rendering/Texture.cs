// Stand-in for Unity's UnityEngine.Texture, Texture2D and RenderTexture (engine stand-in: pixels held in memory, no GPU).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_Width, m_Height;
        internal Color32[] m_Pixels;
        object m_PixelOwner;

        public virtual int width { get { return m_Width; } }
        public virtual int height { get { return m_Height; } }

        internal Color32[] Pixels
        {
            get
            {
                if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height)
                {
                    m_Pixels = new Color32[Math.Max(0, m_Width * m_Height)];
                    if (blank.a != 0) Array.Fill(m_Pixels, blank);
                    m_PixelOwner = this;
                }
                return m_Pixels;
            }
        }

        internal virtual Color32 blank { get { return new Color32(0, 0, 0, 0); } }

        internal Color32[] WritablePixels
        {
            get
            {
                var p = Pixels;
                if (!ReferenceEquals(m_PixelOwner, this)) { m_Pixels = p = (Color32[])p.Clone(); m_PixelOwner = this; }
                return p;
            }
        }
    }

    public sealed class Texture2D : Texture
    {
        TextureFormat m_Format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width; m_Height = height; m_Format = textureFormat;
        }

        bool hasAlpha { get { return m_Format != TextureFormat.RGB24; } }

        // Pixels repeat outside the texture.
        static int Wrap(int v, int size) { return size <= 0 ? 0 : ((v % size) + size) % size; }

        internal override Color32 blank { get { return new Color32(0, 0, 0, (byte)(hasAlpha ? 0 : 255)); } }

        Color32 Store(Color32 c)
        {
            if (!hasAlpha) c.a = 255;
            return c;
        }

        /// <summary>
        /// Coordinates outside the texture always repeat, which matches Unity's default Repeat wrap
        /// mode; this stub has no wrapMode to change it.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            if (m_Width <= 0 || m_Height <= 0) return Color.clear;
            return Pixels[Wrap(y, m_Height) * m_Width + Wrap(x, m_Width)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            WritablePixels[y * m_Width + x] = Store(color);
        }

        public Color32[] GetPixels32() { return (Color32[])Pixels.Clone(); }

        /// <summary>
        /// This is an empty body, unlike Unity, where Apply uploads changed pixels to the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

        /// <summary>
        /// With no active RenderTexture, or outside its area, pixels come out as opaque black.
        /// Unity would read from the screen when no RenderTexture is active.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            var rt = RenderTexture.active;
            int sx = (int)source.x, sy = (int)source.y, w = (int)source.width, h = (int)source.height;
            for (int j = 0; j < h; j++)
                for (int i = 0; i < w; i++)
                {
                    int px = sx + i, py = sy + j;
                    Color32 c = new Color32(0, 0, 0, 255);
                    if (rt != null && px >= 0 && py >= 0 && px < rt.width && py < rt.height) c = rt.Pixels[py * rt.width + px];
                    SetPixel(destX + i, destY + j, c);
                }
        }

        public byte[] EncodeToPNG()
        {
            var p = Pixels;
            var raw = new byte[(m_Width * 4 + 1) * m_Height];
            int k = 0;
            for (int y = m_Height - 1; y >= 0; y--)
            {
                raw[k++] = 0;
                for (int x = 0; x < m_Width; x++)
                {
                    var c = p[y * m_Width + x];
                    raw[k++] = c.r; raw[k++] = c.g; raw[k++] = c.b; raw[k++] = c.a;
                }
            }
            var ms = new MemoryStream();
            ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            BigEndian(ihdr, 0, (uint)m_Width); BigEndian(ihdr, 4, (uint)m_Height);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(ms, "IHDR", ihdr);
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
            Chunk(ms, "IDAT", z.ToArray());
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }

        static void BigEndian(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }

        static uint[] s_Crc;
        static void Chunk(Stream s, string type, byte[] data)
        {
            if (s_Crc == null)
            {
                s_Crc = new uint[256];
                for (uint n = 0; n < 256; n++) { uint c = n; for (int i = 0; i < 8; i++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; s_Crc[n] = c; }
            }
            var head = new byte[8];
            BigEndian(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            uint crc = 0xFFFFFFFFu;
            for (int i = 4; i < 8; i++) crc = s_Crc[(crc ^ head[i]) & 0xFF] ^ (crc >> 8);
            foreach (var b in data) crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
            var tail = new byte[4];
            BigEndian(tail, 0, crc ^ 0xFFFFFFFFu);
            s.Write(head, 0, 8); s.Write(data, 0, data.Length); s.Write(tail, 0, 4);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width; m_Height = height; this.depth = depth; format = RenderTextureFormat.Default;
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool autoGenerateMips { get; set; } = true;
        public bool useMipMap { get; set; }

        internal void Fill(Color color)
        {
            var p = WritablePixels;
            Color32 c = color;
            for (int i = 0; i < p.Length; i++) p[i] = c;
        }
    }
}
