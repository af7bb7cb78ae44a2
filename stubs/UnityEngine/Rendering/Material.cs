// Stand-in for the engine's Material, Texture, Texture2D and Sprite (UnityEngine): assets as plain state, no pixels drawn.
namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;

        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// The format and mipChain arguments are ignored here, while Unity keeps them as the
        /// texture's format and mip levels.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>
        /// Both bodies are empty here, unlike Unity, where ReadPixels copies pixels from the active
        /// render target into the texture and Apply uploads the changes.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        // A PNG signature and header giving this texture's size.
        public byte[] EncodeToPNG()
        {
            var b = new byte[33];
            new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 }.CopyTo(b, 0);
            for (int i = 0; i < 4; i++)
            {
                b[16 + i] = (byte)(width >> (24 - 8 * i));
                b[20 + i] = (byte)(height >> (24 - 8 * i));
            }
            b[24] = 8;
            b[25] = 2;
            return b;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot; // in pixels, as the engine gives it
        public float pixelsPerUnit = 100f;

        // Local bounds in units around the pivot.
        public Bounds bounds
        {
            get
            {
                Vector2 size = new Vector2(rect.width, rect.height) / pixelsPerUnit;
                Vector2 center = (new Vector2(rect.width, rect.height) * 0.5f - pivot) / pixelsPerUnit;
                return new Bounds(center, size);
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
        }
    }
}
