// Stand-in for the Unity engine's textures, sprites and fonts (no Unity here): a Texture2D keeps RGBA pixels in memory and encodes them as PNG; the screen it reads from is never drawn, so it is black.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        readonly int width;
        readonly int height;
        // Rows from the bottom, as Unity stores them.
        readonly Color32[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        // Copies the screen rectangle (black, nothing is rendered) to the texture at (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            // Only the size of the source rectangle matters here, and its position only trims it
            // at the screen's edge. Every copied pixel becomes opaque black. Unity instead copies
            // whatever the active render target holds at that position.
            int w = (int)Math.Min(source.width, Screen.width - source.x);
            int h = (int)Math.Min(source.height, Screen.height - source.y);
            for (int row = 0; row < h; row++)
            {
                int ty = destY + row;
                if (ty < 0 || ty >= height)
                    continue;
                for (int col = 0; col < w; col++)
                {
                    int tx = destX + col;
                    if (tx < 0 || tx >= width)
                        continue;
                    pixels[ty * width + tx] = new Color32(0, 0, 0, 255);
                }
            }
        }

        // An 8-bit RGBA PNG of the pixels, top row first.
        public byte[] EncodeToPNG()
        {
            byte[] raw = new byte[height * (1 + width * 4)];
            int p = 0;
            for (int y = height - 1; y >= 0; y--)
            {
                raw[p++] = 0;
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    raw[p++] = c.r;
                    raw[p++] = c.g;
                    raw[p++] = c.b;
                    raw[p++] = c.a;
                }
            }

            byte[] compressed;
            using (MemoryStream ms = new MemoryStream())
            {
                using (ZLibStream z = new ZLibStream(ms, CompressionLevel.Optimal, true))
                    z.Write(raw, 0, raw.Length);
                compressed = ms.ToArray();
            }

            using (MemoryStream png = new MemoryStream())
            {
                png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                byte[] header = new byte[13];
                WriteBigEndian(header, 0, (uint)width);
                WriteBigEndian(header, 4, (uint)height);
                header[8] = 8;  // bit depth
                header[9] = 6;  // colour type RGBA
                WriteChunk(png, "IHDR", header);
                WriteChunk(png, "IDAT", compressed);
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] head = new byte[8];
            WriteBigEndian(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++)
                head[4 + i] = (byte)type[i];
            stream.Write(head, 0, 8);
            stream.Write(data, 0, data.Length);

            uint crc = 0xFFFFFFFFu;
            crc = Crc(crc, head, 4, 4);
            crc = Crc(crc, data, 0, data.Length);
            byte[] tail = new byte[4];
            WriteBigEndian(tail, 0, crc ^ 0xFFFFFFFFu);
            stream.Write(tail, 0, 4);
        }

        static uint[] crcTable;

        static uint Crc(uint crc, byte[] data, int offset, int count)
        {
            if (crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                crcTable = table;
            }
            for (int i = offset; i < offset + count; i++)
                crc = crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
    }

    public class Font : Object
    {
    }
}
