// Stand-in for UnityEngine (Unity engine): the PNG codec behind Texture2D.EncodeToPNG / LoadImage, handing on to the BigGustave package
using System;
using System.IO;
using PngFile = BigGustave.Png;
using PngBuilder = BigGustave.PngBuilder;

namespace UnityEngine
{
    internal static class Png
    {
        // PNG keeps the top row first; a texture's first row is its bottom one.
        internal static byte[] Encode(int width, int height, Color32[] pixels)
        {
            var builder = PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    var c = pixels[(height - 1 - y) * width + x];
                    builder.SetPixel(new BigGustave.Pixel(c.r, c.g, c.b, c.a, false), x, y);
                }
            var png = new MemoryStream();
            builder.Save(png);
            return png.ToArray();
        }

        // The pixels, or null when the data is not a PNG.
        internal static Color32[] Decode(byte[] data, out int width, out int height)
        {
            width = height = 0;
            PngFile png;
            try { png = PngFile.Open(data); }
            catch (Exception e) when (e is ArgumentException || e is InvalidOperationException || e is IOException || e is IndexOutOfRangeException) { return null; }
            width = png.Width;
            height = png.Height;
            var pixels = new Color32[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    var p = png.GetPixel(x, y);
                    pixels[(height - 1 - y) * width + x] = new Color32(p.R, p.G, p.B, p.A);
                }
            return pixels;
        }
    }
}
