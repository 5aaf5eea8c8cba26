// Stand-in for Unity's UnityEngine.Texture2D (engine not rebuilt): pixels kept in memory (row 0 at the bottom,
// as Unity keeps them); LoadImage decodes PNG/JPEG through StbImageSharp into RGBA32.
using System;
using StbImageSharp;

namespace UnityEngine
{
    public enum TextureFormat { RGBA32 = 4, ARGB32 = 5 }

    public sealed class Texture2D : Texture
    {
        // Both formats keep 4 bytes a pixel.
        byte[] data;
        TextureFormat format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// The mipmap flag is ignored here and only the top level is stored, so LoadRawTextureData
        /// takes exactly width*height*4 bytes; Unity allocates a mip chain when mipmap is true and
        /// expects bytes for it as well.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            w = width; h = height;
            this.format = format;
            data = new byte[Math.Max(0, width) * Math.Max(0, height) * 4];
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

        public Color[] GetPixels()
        {
            var px = new Color[w * h];
            for (int i = 0; i < px.Length; i++) px[i] = Read(i * 4);
            return px;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != w * h) throw new ArgumentException("Array size must be at least width*height");
            for (int i = 0; i < colors.Length; i++) Write(i * 4, colors[i]);
        }

        /// <summary>
        /// Does nothing here, whereas Unity uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        Color Read(int o)
        {
            if (format == TextureFormat.ARGB32) return new Color(data[o + 1] / 255f, data[o + 2] / 255f, data[o + 3] / 255f, data[o] / 255f);
            return new Color(data[o] / 255f, data[o + 1] / 255f, data[o + 2] / 255f, data[o + 3] / 255f);
        }

        void Write(int o, Color c)
        {
            byte r = B(c.r), g = B(c.g), b = B(c.b), a = B(c.a);
            if (format == TextureFormat.ARGB32) { data[o] = a; data[o + 1] = r; data[o + 2] = g; data[o + 3] = b; }
            else { data[o] = r; data[o + 1] = g; data[o + 2] = b; data[o + 3] = a; }
        }
        static byte B(float v) { return (byte)Math.Round(Mathf.Clamp01(v) * 255f); }

        internal override void CopyState() { data = (byte[])data.Clone(); }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
