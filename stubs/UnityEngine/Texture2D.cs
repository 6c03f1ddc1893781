// Stand-in for Unity's UnityEngine.Texture and UnityEngine.Texture2D: an RGBA pixel grid (row 0 at the bottom, as Unity),
// filled from PNG data by the StbImageSharp package; sampling repeats past the edges (Unity's default wrap mode).
using System;
using StbImageSharp;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }
    }

    public class Texture2D : Texture
    {
        private int m_Width;
        private int m_Height;
        private Color[] m_Pixels;

        // A blank placeholder (Resources.Load of missing art).
        internal Texture2D() : this(1, 1)
        {
        }

        public Texture2D(int width, int height)
        {
            m_Width = Math.Max(1, width);
            m_Height = Math.Max(1, height);
            m_Pixels = new Color[m_Width * m_Height];
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = Color.white;
        }

        public override int width { get { return m_Width; } }
        public override int height { get { return m_Height; } }

        // Replaces size and pixels with the decoded image; false if the data is not an image.
        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            if (image == null) return false;
            m_Width = image.Width;
            m_Height = image.Height;
            m_Pixels = new Color[m_Width * m_Height];
            byte[] bytes = image.Data;
            for (int y = 0; y < m_Height; y++)
            {
                int row = m_Height - 1 - y;
                for (int x = 0; x < m_Width; x++)
                {
                    int k = (row * m_Width + x) * 4;
                    m_Pixels[y * m_Width + x] = new Color(bytes[k] / 255f, bytes[k + 1] / 255f, bytes[k + 2] / 255f, bytes[k + 3] / 255f);
                }
            }
            return true;
        }

        public Color GetPixel(int x, int y)
        {
            return m_Pixels[wrap(y, m_Height) * m_Width + wrap(x, m_Width)];
        }

        // u, v in 0..1; pixel centres at (i + 0.5) / size, blending the four nearest pixels.
        public Color GetPixelBilinear(float u, float v)
        {
            double fx = u * (double)m_Width - 0.5;
            double fy = v * (double)m_Height - 0.5;
            int x0 = (int)Math.Floor(fx);
            int y0 = (int)Math.Floor(fy);
            float tx = (float)(fx - x0);
            float ty = (float)(fy - y0);
            Color bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
            Color top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
            return Color.Lerp(bottom, top, ty);
        }

        private static int wrap(int i, int n)
        {
            int r = i % n;
            return r < 0 ? r + n : r;
        }
    }
}
