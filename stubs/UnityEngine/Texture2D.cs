// Stands in for the Unity engine: UnityEngine.Texture, Texture2D and TextureFormat; pixels kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture : Object
    {
        protected int m_Width;
        protected int m_Height;

        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
    }

    public class Texture2D : Texture
    {
        private Color[] m_Pixels;
        private TextureFormat m_Format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// The mipmap flag is ignored and no mip chain is kept, whereas Unity builds one when it is
        /// true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Format = format;
            Resize(width, height);
        }

        private void Resize(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color[width * height];
        }

        // Coordinates outside the texture are clamped to its edge; a format without alpha reads opaque.
        public Color GetPixel(int x, int y)
        {
            // This stub always clamps, whatever the wrap mode, while Unity repeats or clamps by
            // the texture's wrapMode.
            Color c = m_Pixels[Mathf.Clamp(y, 0, m_Height - 1) * m_Width + Mathf.Clamp(x, 0, m_Width - 1)];
            return m_Format == TextureFormat.RGB24 ? new Color(c.r, c.g, c.b, 1f) : c;
        }

        // Reads from the screen, where nothing is drawn: the block becomes opaque black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int px = destX + x, py = destY + y;
                    if (px < m_Width && py < m_Height)
                    {
                        m_Pixels[py * m_Width + px] = Color.black;
                    }
                }
            }
        }

        // The pixels live only in memory, so there is nothing to upload.
        public void Apply()
        {
        }

        // Takes the size from a PNG or JPEG header; the pixels themselves are not decoded.
        public bool LoadImage(byte[] data)
        {
            int w = 0, h = 0;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                w = BigEndian(data, 16);
                h = BigEndian(data, 20);
            }
            else if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                // Walk the JPEG segments up to the first start-of-frame marker.
                for (int i = 2; i + 8 < data.Length && data[i] == 0xFF; i += 2 + (data[i + 2] << 8 | data[i + 3]))
                {
                    byte marker = data[i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = data[i + 5] << 8 | data[i + 6];
                        w = data[i + 7] << 8 | data[i + 8];
                        break;
                    }
                }
            }
            if (w <= 0 || h <= 0)
            {
                return false;
            }
            Resize(w, h);
            return true;
        }

        private static int BigEndian(byte[] b, int i)
        {
            return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
        }

        // An RGBA PNG of the pixels, bottom row last as in image files.
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                for (int y = m_Height - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    for (int x = 0; x < m_Width; x++)
                    {
                        Color c = m_Pixels[y * m_Width + x];
                        z.WriteByte(ToByte(c.r));
                        z.WriteByte(ToByte(c.g));
                        z.WriteByte(ToByte(c.b));
                        z.WriteByte(ToByte(c.a));
                    }
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
            var header = new byte[13];
            WriteBigEndian(header, 0, m_Width);
            WriteBigEndian(header, 4, m_Height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static byte ToByte(float f)
        {
            return (byte)Mathf.RoundToInt(Mathf.Clamp01(f) * 255f);
        }

        private static void WriteBigEndian(byte[] b, int i, int v)
        {
            b[i] = (byte)(v >> 24);
            b[i + 1] = (byte)(v >> 16);
            b[i + 2] = (byte)(v >> 8);
            b[i + 3] = (byte)v;
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            var b = new byte[data.Length + 12];
            WriteBigEndian(b, 0, data.Length);
            for (int i = 0; i < 4; i++)
            {
                b[4 + i] = (byte)type[i];
            }
            data.CopyTo(b, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < b.Length - 4; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            WriteBigEndian(b, b.Length - 4, (int)~crc);
            s.Write(b, 0, b.Length);
        }

        // Packs the textures in rows into the smallest power-of-two square that holds them (at
        // most maximumAtlasSize, scaling them down when even that is too small), copies their
        // pixels in, and returns each one's place in 0..1 atlas coordinates.
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize)
        {
            var order = new List<int>();
            for (int i = 0; i < textures.Length; i++)
            {
                order.Add(i);
            }
            order.Sort((a, b) => textures[b].height.CompareTo(textures[a].height));
            var places = new RectInt[textures.Length];
            float scale = 1f;
            int size = 1;
            while (!Pack(textures, order, padding, size, scale, places))
            {
                if (size < maximumAtlasSize)
                {
                    size *= 2;
                }
                else
                {
                    scale *= 0.5f;
                }
            }
            Resize(size, size);
            var rects = new Rect[textures.Length];
            for (int i = 0; i < textures.Length; i++)
            {
                RectInt p = places[i];
                Texture2D t = textures[i];
                for (int y = 0; y < p.h; y++)
                {
                    for (int x = 0; x < p.w; x++)
                    {
                        int sx = Math.Min(t.m_Width - 1, (int)(x / scale)), sy = Math.Min(t.m_Height - 1, (int)(y / scale));
                        m_Pixels[(p.y + y) * size + p.x + x] = t.m_Pixels[sy * t.m_Width + sx];
                    }
                }
                rects[i] = new Rect((float)p.x / size, (float)p.y / size, (float)p.w / size, (float)p.h / size);
            }
            return rects;
        }

        private struct RectInt
        {
            public int x, y, w, h;
        }

        private static bool Pack(Texture2D[] textures, List<int> order, int padding, int size, float scale, RectInt[] places)
        {
            int x = 0, y = 0, rowHeight = 0;
            foreach (int i in order)
            {
                int w = Math.Max(1, (int)(textures[i].width * scale));
                int h = Math.Max(1, (int)(textures[i].height * scale));
                if (x + w > size)
                {
                    x = 0;
                    y += rowHeight + padding;
                    rowHeight = 0;
                }
                if (w > size || y + h > size)
                {
                    return false;
                }
                places[i] = new RectInt { x = x, y = y, w = w, h = h };
                x += w + padding;
                rowHeight = Math.Max(rowHeight, h);
            }
            return true;
        }
    }
}
