// Stand-in for UnityEngine.Renderer, SpriteRenderer, Sprite, Texture, Texture2D, TextAsset and Gizmos: blank art.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
    }

    public class Sprite : Object
    {
        Texture2D m_Texture;

        public Texture2D texture => m_Texture;

        /// <summary>
        /// The rect and pivot are ignored, while a Unity sprite keeps them.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { m_Texture = texture, name = texture != null ? texture.name : "" };
    }

    public class Texture : Object
    {
        internal int w, h;
        public int width => w;
        public int height => h;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { w = width; h = height; }

        // A tiny JPEG-looking byte array (start and end markers) standing for the encoded image.
        public byte[] EncodeToJPG() => new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, (byte)(w & 0xFF), (byte)(h & 0xFF), 0xFF, 0xD9 };
    }

    public class TextAsset : Object
    {
        internal string content = "";
        public string text => content;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        /// <summary>
        /// Draws nothing, unlike Unity, which draws the sphere in the Scene view.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
