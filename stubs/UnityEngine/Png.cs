// Stand-in for UnityEngine (Unity engine): the PNG codec behind Texture2D.EncodeToPNG / LoadImage (8-bit RGBA or RGB, not interlaced)
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    internal static class Png
    {
        static readonly byte[] s_Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        // PNG keeps the top row first; a texture's first row is its bottom one.
        internal static byte[] Encode(int width, int height, Color32[] pixels)
        {
            int stride = width * 4 + 1;
            var raw = new byte[height * stride];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    var c = pixels[(height - 1 - y) * width + x];
                    int i = y * stride + 1 + x * 4;
                    raw[i] = c.r; raw[i + 1] = c.g; raw[i + 2] = c.b; raw[i + 3] = c.a;
                }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Fastest, true)) z.Write(raw, 0, raw.Length);
            var header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            var png = new MemoryStream();
            png.Write(s_Signature);
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        // The pixels, or null when the data is not a PNG of that kind.
        internal static Color32[] Decode(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null || data.Length < 8 || !data.Take(8).SequenceEqual(s_Signature)) return null;
            int channels = 0;
            var packed = new MemoryStream();
            for (int p = 8; p + 8 <= data.Length; p += 12 + ReadInt(data, p))
            {
                string type = Encoding.ASCII.GetString(data, p + 4, 4);
                if (type == "IHDR")
                {
                    width = ReadInt(data, p + 8);
                    height = ReadInt(data, p + 12);
                    channels = data[p + 17] == 6 ? 4 : data[p + 17] == 2 ? 3 : 0;
                    if (data[p + 16] != 8 || data[p + 20] != 0 || channels == 0) return null;
                }
                else if (type == "IDAT") packed.Write(data, p + 8, ReadInt(data, p));
            }
            int stride = width * channels;
            var raw = new byte[height * (stride + 1)];
            try
            {
                packed.Position = 0;
                using (var z = new ZLibStream(packed, CompressionMode.Decompress)) z.ReadExactly(raw);
            }
            catch (Exception e) when (e is InvalidDataException || e is EndOfStreamException) { return null; }
            var pixels = new Color32[width * height];
            byte[] prev = new byte[stride], cur = new byte[stride];
            for (int y = 0; y < height; y++)
            {
                int filter = raw[y * (stride + 1)];
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= channels ? cur[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
                    int pred = filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2 : filter == 4 ? Paeth(a, b, c) : 0;
                    cur[i] = (byte)(raw[y * (stride + 1) + 1 + i] + pred);
                }
                for (int x = 0; x < width; x++)
                    pixels[(height - 1 - y) * width + x] = new Color32(cur[x * channels], cur[x * channels + 1], cur[x * channels + 2], channels == 4 ? cur[x * channels + 3] : (byte)255);
                (prev, cur) = (cur, prev);
            }
            return pixels;
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        static void Chunk(Stream s, string type, byte[] body)
        {
            var head = new byte[8];
            WriteInt(head, 0, body.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head);
            s.Write(body);
            var crc = new byte[4];
            WriteInt(crc, 0, (int)~Crc(Crc(0xFFFFFFFF, head.Skip(4)), body));
            s.Write(crc);
        }

        static uint Crc(uint crc, System.Collections.Generic.IEnumerable<byte> bytes)
        {
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            return crc;
        }

        static int ReadInt(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }
        static void WriteInt(byte[] d, int i, int v) { d[i] = (byte)(v >> 24); d[i + 1] = (byte)(v >> 16); d[i + 2] = (byte)(v >> 8); d[i + 3] = (byte)v; }
    }
}
