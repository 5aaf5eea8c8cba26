// Stand-in for Unity's UnityEngine.Texture2D (engine not rebuilt): pixels kept in memory (row 0 at the bottom,
// as Unity keeps them); LoadImage decodes PNG/JPEG through StbImageSharp into RGBA32.
using System;
using StbImageSharp;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, BGRA32 = 14 }

    public sealed class Texture2D : Texture
    {
        byte[] data;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            w = width; h = height;
            this.format = format;
            data = new byte[Math.Max(0, width) * Math.Max(0, height) * BytesPerPixel(format)];
        }

        public TextureFormat format { get; private set; }

        static int BytesPerPixel(TextureFormat f)
        {
            switch (f)
            {
                case TextureFormat.Alpha8: return 1;
                case TextureFormat.ARGB4444: case TextureFormat.RGB565: return 2;
                case TextureFormat.RGB24: return 3;
                default: return 4;
            }
        }

        // Replaces size and pixels with the decoded image; false (texture unchanged) for data that is no image.
        public bool LoadImage(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0) return false;
            ImageResult img;
            try { img = ImageResult.FromMemory(bytes, ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            if (img == null || img.Data == null) return false;
            w = img.Width; h = img.Height;
            format = TextureFormat.RGBA32;
            data = new byte[w * h * 4];
            int row = w * 4;
            for (int y = 0; y < h; y++) Buffer.BlockCopy(img.Data, (h - 1 - y) * row, data, y * row, row);
            return true;
        }

        public void LoadRawTextureData(byte[] bytes)
        {
            if (bytes == null || bytes.Length < data.Length)
                throw new UnityException("LoadRawTextureData: not enough data provided (will result in overread).");
            Buffer.BlockCopy(bytes, 0, data, 0, data.Length);
        }

        public byte[] GetRawTextureData() { return (byte[])data.Clone(); }

        public Color[] GetPixels()
        {
            var px = new Color[w * h];
            int bpp = BytesPerPixel(format);
            for (int i = 0; i < px.Length; i++) px[i] = Read(i * bpp);
            return px;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != w * h) throw new ArgumentException("Array size must be at least width*height");
            int bpp = BytesPerPixel(format);
            for (int i = 0; i < colors.Length; i++) Write(i * bpp, colors[i]);
        }

        public Color GetPixel(int x, int y) { return Read((Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)) * BytesPerPixel(format)); }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) Write((y * w + x) * BytesPerPixel(format), c); }

        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        Color Read(int o)
        {
            switch (format)
            {
                case TextureFormat.Alpha8: return new Color(1, 1, 1, data[o] / 255f);
                case TextureFormat.RGB24: return new Color(data[o] / 255f, data[o + 1] / 255f, data[o + 2] / 255f, 1);
                case TextureFormat.ARGB32: return new Color(data[o + 1] / 255f, data[o + 2] / 255f, data[o + 3] / 255f, data[o] / 255f);
                case TextureFormat.BGRA32: return new Color(data[o + 2] / 255f, data[o + 1] / 255f, data[o] / 255f, data[o + 3] / 255f);
                case TextureFormat.RGBA32: return new Color(data[o] / 255f, data[o + 1] / 255f, data[o + 2] / 255f, data[o + 3] / 255f);
                default: return Color.clear;
            }
        }

        void Write(int o, Color c)
        {
            byte r = B(c.r), g = B(c.g), b = B(c.b), a = B(c.a);
            switch (format)
            {
                case TextureFormat.Alpha8: data[o] = a; break;
                case TextureFormat.RGB24: data[o] = r; data[o + 1] = g; data[o + 2] = b; break;
                case TextureFormat.ARGB32: data[o] = a; data[o + 1] = r; data[o + 2] = g; data[o + 3] = b; break;
                case TextureFormat.BGRA32: data[o] = b; data[o + 1] = g; data[o + 2] = r; data[o + 3] = a; break;
                case TextureFormat.RGBA32: data[o] = r; data[o + 1] = g; data[o + 2] = b; data[o + 3] = a; break;
            }
        }
        static byte B(float v) { return (byte)Math.Round(Mathf.Clamp01(v) * 255f); }

        internal override void CopyState() { data = (byte[])data.Clone(); }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }
}
