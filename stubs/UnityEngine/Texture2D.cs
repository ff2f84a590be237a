// Stands in for the Unity engine's UnityEngine.Texture2D (an image in memory: pixels kept, PNG in and out).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
        // Rows bottom-up, as the engine stores them; blank (transparent) unless written.
        Color32[] pixels;
        TextureFormat format;

        internal Texture2D() : this(0, 0, TextureFormat.ARGB32, false, false) { }

        /// <summary>
        /// The mipmap and linear arguments are ignored in this stub. Only one level of pixels is
        /// kept and no colour space is recorded, unlike Unity, where they decide the mip chain and
        /// sRGB sampling.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
        {
            this.format = format;
            Alloc(width, height);
        }

        void Alloc(int w, int h)
        {
            m_Width = w;
            m_Height = h;
            pixels = new Color32[w * h];
        }

        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }

        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length < pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, pixels, pixels.Length);
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length < pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            for (int i = 0; i < pixels.Length; i++) pixels[i] = colors[i];
        }

        // New size; the old contents are dropped.
        public bool Resize(int width, int height)
        {
            Alloc(width, height);
            return true;
        }

        // Pixels are held in memory already; nothing to upload.
        public void Apply() { }

        // Copies from the screen. Nothing is rendered, so the screen is black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int sx = (int)source.x, sy = (int)source.y, w = (int)source.width, h = (int)source.height;
            Color32 black = new Color32(0, 0, 0, 255);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int tx = destX + x, ty = destY + y;
                    if (sx + x < 0 || sy + y < 0 || sx + x >= Screen.width || sy + y >= Screen.height) continue;
                    if (tx < 0 || ty < 0 || tx >= m_Width || ty >= m_Height) continue;
                    pixels[ty * m_Width + tx] = black;
                }
        }

        // A PNG of the pixels: RGB for RGB24, RGBA otherwise.
        public byte[] EncodeToPNG()
        {
            bool alpha = format != TextureFormat.RGB24;
            int bpp = alpha ? 4 : 3;
            byte[] raw = new byte[(m_Width * bpp + 1) * m_Height];
            int o = 0;
            for (int y = m_Height - 1; y >= 0; y--)
            {
                raw[o++] = 0;
                for (int x = 0; x < m_Width; x++)
                {
                    Color32 c = pixels[y * m_Width + x];
                    raw[o++] = c.r; raw[o++] = c.g; raw[o++] = c.b;
                    if (alpha) raw[o++] = c.a;
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] ihdr = new byte[13];
            PutInt(ihdr, 0, m_Width);
            PutInt(ihdr, 4, m_Height);
            ihdr[8] = 8;
            ihdr[9] = (byte)(alpha ? 6 : 2);
            WriteChunk(png, "IHDR", ihdr);
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
            WriteChunk(png, "IDAT", z.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        // Reads a PNG (8-bit grey, grey+alpha, RGB or RGBA, not interlaced) and takes its size.
        public bool LoadImage(byte[] data)
        {
            // Data that is not a PNG gives false in this stub, JPG included, unlike Unity, whose
            // LoadImage also reads JPG.
            if (data == null || data.Length < 8 || data[0] != 137 || data[1] != 80 || data[2] != 78 || data[3] != 71) return false;
            int w = 0, h = 0, type = 0;
            MemoryStream idat = new MemoryStream();
            int p = 8;
            while (p + 8 <= data.Length)
            {
                int len = GetInt(data, p);
                string kind = System.Text.Encoding.ASCII.GetString(data, p + 4, 4);
                int body = p + 8;
                if (len < 0 || body + len > data.Length) return false;
                if (kind == "IHDR")
                {
                    w = GetInt(data, body);
                    h = GetInt(data, body + 4);
                    type = data[body + 9];
                    if (data[body + 8] != 8 || data[body + 12] != 0) return false;
                }
                else if (kind == "IDAT") idat.Write(data, body, len);
                else if (kind == "IEND") break;
                p = body + len + 4;
            }
            int bpp = type == 0 ? 1 : type == 4 ? 2 : type == 2 ? 3 : type == 6 ? 4 : 0;
            if (bpp == 0 || w <= 0 || h <= 0) return false;
            int stride = w * bpp;
            byte[] raw = new byte[(stride + 1) * h];
            idat.Position = 0;
            using (ZLibStream zs = new ZLibStream(idat, CompressionMode.Decompress))
            {
                int got = 0, n;
                while (got < raw.Length && (n = zs.Read(raw, got, raw.Length - got)) > 0) got += n;
                if (got < raw.Length) return false;
            }
            byte[] prev = new byte[stride], cur = new byte[stride];
            // Only the loaded size is taken, and the format set at construction stays. A texture
            // made as RGB24 therefore still encodes to PNG without alpha after loading, unlike
            // Unity, which changes the texture's format to suit the image it loads.
            Alloc(w, h);
            for (int y = 0; y < h; y++)
            {
                int f = raw[y * (stride + 1)];
                Array.Copy(raw, y * (stride + 1) + 1, cur, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
                    int add = f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2 : f == 4 ? Paeth(a, b, c) : 0;
                    cur[i] = (byte)(cur[i] + add);
                }
                int row = (h - 1 - y) * w;
                for (int x = 0; x < w; x++)
                {
                    int i = x * bpp;
                    if (bpp <= 2) pixels[row + x] = new Color32(cur[i], cur[i], cur[i], bpp == 2 ? cur[i + 1] : (byte)255);
                    else pixels[row + x] = new Color32(cur[i], cur[i + 1], cur[i + 2], bpp == 4 ? cur[i + 3] : (byte)255);
                }
                byte[] t = prev; prev = cur; cur = t;
            }
            return true;
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        static void PutInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static int GetInt(byte[] b, int at) { return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3]; }

        static void WriteChunk(Stream s, string kind, byte[] body)
        {
            byte[] head = new byte[8];
            PutInt(head, 0, body.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)kind[i];
            s.Write(head, 0, 8);
            s.Write(body, 0, body.Length);
            uint crc = Crc(0xFFFFFFFFu, head, 4, 4);
            crc = Crc(crc, body, 0, body.Length) ^ 0xFFFFFFFFu;
            byte[] tail = new byte[4];
            PutInt(tail, 0, (int)crc);
            s.Write(tail, 0, 4);
        }

        static uint[] crcTable;

        static uint Crc(uint crc, byte[] b, int at, int len)
        {
            if (crcTable == null)
            {
                uint[] t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                crcTable = t;
            }
            for (int i = at; i < at + len; i++) crc = crcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }
    }
}
