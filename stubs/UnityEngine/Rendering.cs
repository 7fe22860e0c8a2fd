// Stand-in for Unity's drawing types. Nothing is drawn: renderers, materials, meshes and lights keep
// their state; a Camera projects exactly (perspective, fieldOfView over Screen.width x Screen.height)
// and its Render leaves the target blank; Texture2D decodes and encodes real images through
// StbImageSharp and StbImageWriteSharp.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    /// <summary>
    /// Shader.Find gives a Shader only for names put in the known list, and each call makes a new
    /// object.
    /// </summary>
    public class Shader : Object
    {
        internal static List<string> known = new List<string>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        public static Shader Find(string name) => known.Contains(name) ? new Shader { name = name } : null;
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        [NonSerialized] internal Dictionary<int, float> floats = new Dictionary<int, float>();
        public Material(Shader shader) { this.shader = shader; name = shader?.name; }
        internal Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
            floats = new Dictionary<int, float>(source.floats);
        }
        internal Shader shader { get; }
        public Color color { get; set; } = Color.white;
        public void SetFloat(int nameID, float value) => floats[nameID] = value;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [NonSerialized] bool own;

        /// <summary>The renderer's own instance, copied from the shared material on first use.</summary>
        public Material material
        {
            get
            {
                if (!own)
                {
                    sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" } : new Material((Shader)null);
                    own = true;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; own = false; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        internal Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        /// <summary>Returns a copy, as Unity does.</summary>
        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])value.Clone(); }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which recomputes the normals from the
        /// triangles.
        /// </summary>
        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
        internal Mesh Copy() => new Mesh { verts = verts, name = name };
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        [NonSerialized] bool own;
        public Mesh mesh
        {
            get
            {
                if (!own && sharedMesh != null) { sharedMesh = sharedMesh.Copy(); own = true; }
                return sharedMesh;
            }
            set { sharedMesh = value; own = true; }
        }
    }

    public class Light : Behaviour { }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        internal byte[] rgba;
        public Texture2D(int width, int height) { Resize(width, height); }
        /// <summary>
        /// The format and mipChain arguments are ignored here, unlike Unity, which honours them:
        /// pixels are always kept as four bytes each.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        void Resize(int w, int h) { width = w; height = h; rgba = new byte[w * h * 4]; }

        public bool LoadImage(byte[] data)
        {
            try
            {
                ImageResult img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                width = img.Width; height = img.Height; rgba = img.Data;
                return true;
            }
            catch (Exception) { Resize(8, 8); return false; }
        }

        /// <summary>Copies from RenderTexture.active, which nothing ever draws into: the pixels stay blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        public byte[] EncodeToJPG(int quality)
        {
            var ms = new MemoryStream();
            new ImageWriter().WriteJpg(rgba, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, quality);
            return ms.ToArray();
        }

        internal byte[] EncodeToPNG()
        {
            var ms = new MemoryStream();
            new ImageWriter().WritePng(rgba, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture active { get; set; }
    }

    public class Sprite : Object
    {
        internal Texture2D texture;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public class Camera : Behaviour
    {
        internal float fieldOfView = 60f;
        internal float nearClipPlane = 0.3f;
        public RenderTexture targetTexture { get; set; }

        public static Camera main =>
            GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        float TanHalf => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        float Aspect => (float)Screen.width / Screen.height;

        /// <summary>The point z units in front of the camera under screen point (x, y).</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float nx = 2 * p.x / Screen.width - 1, ny = 2 * p.y / Screen.height - 1;
            return transform.position + transform.rotation * new Vector3(nx * TanHalf * Aspect * p.z, ny * TanHalf * p.z, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((l.x / (l.z * TanHalf * Aspect) + 1) / 2 * Screen.width, (l.y / (l.z * TanHalf) + 1) / 2 * Screen.height, l.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            return new Ray(near, near - transform.position);
        }

        public void Render() { }
    }

    public static class ScreenCapture
    {
        /// <summary>Writes a blank PNG of the screen's size times superSize.</summary>
        public static void CaptureScreenshot(string filename, int superSize) =>
            File.WriteAllBytes(filename, new Texture2D(Screen.width * superSize, Screen.height * superSize).EncodeToPNG());
    }
}
