// Stand-in for the Unity engine's asset types (not the real engine): Texture, Texture2D (pixels in memory, EncodeToPNG writes a real PNG), Sprite, Mesh.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4,
        ARGB32 = 5,
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public Vector2 texelSize => new Vector2(1f / width, 1f / height);
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public TextureFormat format { get; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// The mipChain argument is ignored: the engine can keep a chain of smaller mip levels, but
        /// this stub keeps only the one level of width by height pixels.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            pixels = new Color[width * height];
        }

        // Pixel (0, 0) is the bottom-left corner.
        public Color GetPixel(int x, int y) => pixels[y * width + x];
        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;

        public Color[] GetPixels() => (Color[])pixels.Clone();

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || x + blockWidth > width || y + blockHeight > height)
                throw new ArgumentException("Texture2D.GetPixels: the block is outside the texture");
            Color[] block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                Array.Copy(pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
            return block;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != pixels.Length)
                throw new ArgumentException("Texture2D.SetPixels: the array size does not match the texture");
            Array.Copy(colors, pixels, pixels.Length);
        }

        // Copies a screen block to (destX, destY). The stand-in renders nothing, so the screen is opaque
        // black; a source past the screen logs an error, as the engine does, and the part of source
        // outside the screen or the texture is left untouched.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int sx = (int)source.x, sy = (int)source.y;
            if (sx < 0 || sy < 0 || sx + (int)source.width > Screen.width || sy + (int)source.height > Screen.height)
                Debug.LogError("Texture2D.ReadPixels: trying to read pixels out of the screen's bounds");
            for (int j = 0; j < (int)source.height; j++)
            {
                for (int i = 0; i < (int)source.width; i++)
                {
                    int px = sx + i, py = sy + j, tx = destX + i, ty = destY + j;
                    if (px < 0 || py < 0 || px >= Screen.width || py >= Screen.height)
                        continue;
                    if (tx < 0 || ty < 0 || tx >= width || ty >= height)
                        continue;
                    pixels[ty * width + tx] = Color.black;
                }
            }
        }

        /// <summary>
        /// Does nothing here, unlike the engine, where Apply uploads the pixel changes to the GPU;
        /// this stub keeps pixels only in memory and draws nothing.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG() => Png.Encode(width, height, pixels);
    }

    // Minimal PNG writer: 8-bit RGBA, no filtering, one zlib IDAT.
    static class Png
    {
        static uint[] crcTable;

        public static byte[] Encode(int width, int height, Color[] pixels)
        {
            byte[] raw = new byte[height * (width * 4 + 1)];
            int k = 0;
            for (int row = height - 1; row >= 0; row--)
            {
                raw[k++] = 0;
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[row * width + x];
                    raw[k++] = ToByte(c.r);
                    raw[k++] = ToByte(c.g);
                    raw[k++] = ToByte(c.b);
                    raw[k++] = ToByte(c.a);
                }
            }

            byte[] compressed;
            using (MemoryStream zipped = new MemoryStream())
            {
                using (ZLibStream z = new ZLibStream(zipped, CompressionLevel.Optimal, true))
                    z.Write(raw, 0, raw.Length);
                compressed = zipped.ToArray();
            }

            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;  // bit depth
            header[9] = 6;  // colour type: RGBA
            header[10] = 0; // compression
            header[11] = 0; // filter
            header[12] = 0; // no interlace

            using (MemoryStream png = new MemoryStream())
            {
                png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                WriteChunk(png, "IHDR", header);
                WriteChunk(png, "IDAT", compressed);
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        static byte ToByte(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255f);

        static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] typeAndData = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++)
                typeAndData[i] = (byte)type[i];
            Array.Copy(data, 0, typeAndData, 4, data.Length);

            byte[] number = new byte[4];
            WriteBigEndian(number, 0, (uint)data.Length);
            stream.Write(number, 0, 4);
            stream.Write(typeAndData, 0, typeAndData.Length);
            WriteBigEndian(number, 0, Crc32(typeAndData));
            stream.Write(number, 0, 4);
        }

        static uint Crc32(byte[] bytes)
        {
            if (crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int b = 0; b < 8; b++)
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in bytes)
                crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        // Host API as in the engine: a sprite over `rect` of `texture`; pivot is normalised (0..1) in the call
        // and kept in pixels, as the engine reports it.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
    }

    // Arrays are copied on get and set, as the engine's are.
    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector3[] m_Normals = new Vector3[0];
        Vector4[] m_Tangents = new Vector4[0];
        Color[] m_Colors = new Color[0];
        Vector2[][] m_Uvs = { new Vector2[0], new Vector2[0], new Vector2[0], new Vector2[0], new Vector2[0], new Vector2[0], new Vector2[0], new Vector2[0] };
        List<int[]> subMeshes = new List<int[]> { new int[0] };

        public Bounds bounds { get; set; }

        public int vertexCount => m_Vertices.Length;

        public Vector3[] vertices { get => Copy(m_Vertices); set => m_Vertices = Copy(value); }
        public Vector3[] normals { get => Copy(m_Normals); set => m_Normals = Copy(value); }
        public Vector4[] tangents { get => Copy(m_Tangents); set => m_Tangents = Copy(value); }
        public Color[] colors { get => Copy(m_Colors); set => m_Colors = Copy(value); }
        public Vector2[] uv { get => Copy(m_Uvs[0]); set => m_Uvs[0] = Copy(value); }
        public Vector2[] uv2 { get => Copy(m_Uvs[1]); set => m_Uvs[1] = Copy(value); }
        public Vector2[] uv3 { get => Copy(m_Uvs[2]); set => m_Uvs[2] = Copy(value); }
        public Vector2[] uv4 { get => Copy(m_Uvs[3]); set => m_Uvs[3] = Copy(value); }
        public Vector2[] uv5 { get => Copy(m_Uvs[4]); set => m_Uvs[4] = Copy(value); }
        public Vector2[] uv6 { get => Copy(m_Uvs[5]); set => m_Uvs[5] = Copy(value); }
        public Vector2[] uv7 { get => Copy(m_Uvs[6]); set => m_Uvs[6] = Copy(value); }
        public Vector2[] uv8 { get => Copy(m_Uvs[7]); set => m_Uvs[7] = Copy(value); }

        // All submeshes one after another; setting makes a single submesh.
        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                foreach (int[] s in subMeshes)
                    all.AddRange(s);
                return all.ToArray();
            }
            // Unlike the engine, which recalculates bounds when triangles are assigned and rejects
            // indices past the vertex count, this stub stores the copy as it is and leaves bounds
            // unchanged.
            set => subMeshes = new List<int[]> { Copy(value) };
        }

        public int[] GetTriangles(int submesh) => Copy(subMeshes[submesh]);

        public void SetTriangles(List<int> triangles, int submesh)
        {
            // Only the submesh index is checked here; the engine also rejects triangle indices
            // past the vertex count and by default recalculates bounds, and neither happens in
            // this stub.
            if (submesh < 0 || submesh >= subMeshes.Count)
                throw new IndexOutOfRangeException("Mesh.SetTriangles: submesh index out of range");
            subMeshes[submesh] = triangles.ToArray();
        }

        static T[] Copy<T>(T[] array) => array == null ? new T[0] : (T[])array.Clone();
    }
}
