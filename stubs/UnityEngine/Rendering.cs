// Stand-in for UnityEngine (Unity engine): Texture, Texture2D (real pixels, PNG encode and load), ScreenCapture, Sprite, Material, Mesh, Renderer, MeshRenderer, SkinnedMeshRenderer, TrailRenderer
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_Width, m_Height;
        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
    }

    public class Texture2D : Texture
    {
        Color32[] m_Pixels;

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color32[width * height];
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = new Color32(255, 255, 255, 255);
        }

        public Color32[] GetPixels32() { return (Color32[])m_Pixels.Clone(); }

        public byte[] EncodeToPNG() { return Png.Encode(m_Width, m_Height, m_Pixels); }

        // Replaces size and pixels with the PNG's; false (texture unchanged) when the data is not a PNG it reads.
        public bool LoadImage(byte[] data)
        {
            // JPG data, which Unity's LoadImage also reads, returns false here.
            var pixels = Png.Decode(data, out int width, out int height);
            if (pixels == null) return false;
            m_Width = width;
            m_Height = height;
            m_Pixels = pixels;
            return true;
        }
        public void SetPixels32(Color32[] colors) { m_Pixels = (Color32[])colors.Clone(); }
    }

    public static class ScreenCapture
    {
        // The screen's picture; the stand-in draws nothing, so it is a blank texture of the screen's size.
        public static Texture2D CaptureScreenshotAsTexture() { return new Texture2D(Screen.width, Screen.height) { name = "Screenshot" }; }
    }

    public class Sprite : Object
    {
        internal Texture2D m_Texture;
        internal Rect m_Rect;
        internal Vector2 m_Pivot;

        public Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = pivot, name = texture != null ? texture.name : "" };
        }
    }

    public class Material : Object
    {
        Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetColor(string name, Color value) { m_Colors[name] = value; }
        public Color GetColor(string name) { return m_Colors.TryGetValue(name, out var c) ? c : Color.white; }
        public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
        public Texture GetTexture(string name) { return m_Textures.TryGetValue(name, out var t) ? t : null; }
        /// <summary>
        /// This is true only for names that were set on this material. Unity answers from the
        /// shader's declared properties.
        /// </summary>
        public bool HasProperty(string name) { return m_Colors.ContainsKey(name) || m_Textures.ContainsKey(name); }
    }

    public class Mesh : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];

        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); } }

        // Unity hands out per-renderer copies of shared materials on first access.
        [System.NonSerialized] bool m_Instanced;
        void Instance()
        {
            if (m_Instanced) return;
            m_Instanced = true;
            for (int i = 0; i < m_Materials.Length; i++)
                if (m_Materials[i] != null) m_Materials[i] = Object.Instantiate(m_Materials[i]);
        }
        public Material[] materials { get { Instance(); return (Material[])m_Materials.Clone(); } set { m_Instanced = true; m_Materials = (Material[])value.Clone(); } }
        public Material material
        {
            get { Instance(); return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { m_Instanced = true; if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public enum SkinQuality { Bone4 = 4 }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones = new Transform[0];
        public Mesh sharedMesh;
        public bool updateWhenOffscreen;
        public SkinQuality quality;
    }

    public class TrailRenderer : Renderer
    {
        public void Clear() { }
    }
}
