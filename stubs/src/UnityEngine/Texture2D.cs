// Stand-in for UnityEngine.Texture2D. LoadImage takes the size from a PNG or JPEG header (the
// pixels are not decoded); SetPixel keeps the colours it is given.
using System;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private Color[] m_pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true)
        {
        }

        /// <summary>
        /// The format and mip chain arguments are ignored here, while Unity creates the texture
        /// with them.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Resize(width, height);
        }

        /// <summary>False (texture unchanged) when the bytes are neither PNG nor JPEG.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            int imageWidth;
            int imageHeight;
            if (!ReadPngSize(data, out imageWidth, out imageHeight) && !ReadJpegSize(data, out imageWidth, out imageHeight))
            {
                return false;
            }
            Resize(imageWidth, imageHeight);
            return true;
        }

        public void SetPixel(int x, int y, Color color)
        {
            // A pixel outside the texture is dropped here, while Unity clamps or repeats the
            // coordinate according to the wrap mode.
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                if (m_pixels == null)
                {
                    m_pixels = new Color[width * height];
                }
                m_pixels[y * width + x] = color;
            }
        }

        /// <summary>
        /// Does nothing here, while Unity uploads the pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        private void Resize(int newWidth, int newHeight)
        {
            width = Math.Max(0, newWidth);
            height = Math.Max(0, newHeight);
            m_pixels = null;
        }

        private static bool ReadPngSize(byte[] data, out int width, out int height)
        {
            width = height = 0;
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (data.Length < 24)
            {
                return false;
            }
            for (int i = 0; i < signature.Length; i++)
            {
                if (data[i] != signature[i])
                {
                    return false;
                }
            }
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }

        private static bool ReadJpegSize(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
            {
                return false;
            }
            int i = 2;
            while (i + 3 < data.Length)
            {
                if (data[i] != 0xFF)
                {
                    return false;
                }
                byte marker = data[i + 1];
                if (marker == 0xFF)
                {
                    i++;
                    continue;
                }
                if (marker == 0x01 || (marker >= 0xD0 && marker <= 0xD8))
                {
                    i += 2;
                    continue;
                }
                int length = (data[i + 2] << 8) | data[i + 3];
                bool startOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if (startOfFrame && i + 8 < data.Length)
                {
                    height = (data[i + 5] << 8) | data[i + 6];
                    width = (data[i + 7] << 8) | data[i + 8];
                    return true;
                }
                i += 2 + length;
            }
            return false;
        }
    }
}
