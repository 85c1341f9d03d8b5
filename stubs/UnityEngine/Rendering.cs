// Stand-in for the Unity engine (it cannot run here): meshes, renderers, materials, lights, cameras
// (a perspective projection), line renderers, audio (state only, no sound) and terrains (a height
// map with bilinear sampling). Nothing is drawn in 3D: the GUI is the screen.
using System;

namespace UnityEngine
{
    public class Mesh : Object
    {
        internal Vector3[] vertexList = new Vector3[0];
        internal int[] triangleList = new int[0];
        Vector2[] uvList = new Vector2[0];
        Vector3[] normalList = new Vector3[0];
        Bounds box;

        public Vector3[] vertices { get { return (Vector3[])vertexList.Clone(); } set { vertexList = (Vector3[])value.Clone(); } }
        public int[] triangles { get { return (int[])triangleList.Clone(); } set { triangleList = (int[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])uvList.Clone(); } set { uvList = (Vector2[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])normalList.Clone(); } set { normalList = (Vector3[])value.Clone(); } }

        /// <summary>The local box around the vertices, as of the last RecalculateBounds.</summary>
        public Bounds bounds { get { return box; } }

        public void RecalculateBounds() { box = BoundsOf(vertexList); }

        internal static Bounds BoundsOf(Vector3[] points)
        {
            if (points.Length == 0) return new Bounds();
            Bounds b = new Bounds(points[0], Vector3.zero);
            foreach (Vector3 v in points) b.Encapsulate(v);
            return b;
        }

        /// <summary>The box around the eight corners of a box, each carried by toWorld.</summary>
        internal static Bounds BoundsOfCorners(Bounds local, Func<Vector3, Vector3> toWorld)
        {
            Vector3 e = local.extents;
            Vector3[] c = new Vector3[8];
            for (int i = 0; i < 8; i++)
                c[i] = toWorld(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
            return BoundsOf(c);
        }

        /// <summary>Reorders the data for the graphics card: nothing to do without one.</summary>
        public void Optimize() { }

        internal Mesh Copy()
        {
            return new Mesh { name = name + " Instance", vertexList = vertexList, triangleList = triangleList, uvList = uvList, normalList = normalList, box = box };
        }
    }

    public class MeshFilter : Component
    {
        Mesh shared;
        [NonSerialized] bool own;

        /// <summary>Reading gives this filter its own copy of the mesh (a new empty one when none is set).</summary>
        public Mesh mesh
        {
            get
            {
                if (shared == null) shared = new Mesh();
                else if (!own) shared = shared.Copy();
                own = true;
                return shared;
            }
            set
            {
                shared = value;
                own = true;
            }
        }

        public Mesh sharedMesh
        {
            get { return shared; }
            set
            {
                shared = value;
                own = false;
            }
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture2D mainTexture;

        internal Material Copy() { return new Material { name = name + " (Instance)", color = color, mainTexture = mainTexture }; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material shared;
        [NonSerialized] bool own;

        /// <summary>Reading gives this renderer its own copy of the material.</summary>
        public Material material
        {
            get
            {
                if (shared == null) shared = new Material { name = "Default-Diffuse" };
                if (!own) shared = shared.Copy();
                own = true;
                return shared;
            }
            set
            {
                shared = value;
                own = true;
            }
        }

        /// <summary>World box around the mesh of the object's MeshFilter.</summary>
        public Bounds bounds
        {
            get
            {
                MeshFilter f = GetComponent<MeshFilter>();
                Mesh m = f == null ? null : f.sharedMesh;
                if (m == null) return new Bounds(transform.position, Vector3.zero);
                return Mesh.BoundsOfCorners(Mesh.BoundsOf(m.vertexList), transform.TransformPoint);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>Keeps the line's points.</summary>
    public class LineRenderer : Renderer
    {
        internal Vector3[] positions = new Vector3[0];

        public void SetVertexCount(int count) { Array.Resize(ref positions, count); }

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public static class RenderSettings
    {
        public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f);
        public static Material skybox;
    }

    /// <summary>A perspective camera looking along its forward axis.</summary>
    public class Camera : Behaviour
    {
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
        internal float fieldOfView = 60;
        public float far = 1000;

        /// <summary>The first enabled camera of the scene.</summary>
        public static Camera main
        {
            get
            {
                foreach (Object o in FindObjectsOfType(typeof(Camera)))
                    if (((Camera)o).enabled) return (Camera)o;
                return null;
            }
        }

        public static Camera mainCamera { get { return main; } }

        float Tan { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
        float Aspect { get { return Screen.width / (float)Screen.height; } }

        /// <summary>x and y from 0 to 1 across the view, z the distance along the view.</summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float z = v.z == 0 ? 1e-6f : v.z;
            return new Vector3(v.x / (z * Tan * Aspect) * 0.5f + 0.5f, v.y / (z * Tan) * 0.5f + 0.5f, v.z);
        }

        /// <summary>Pixels from the bottom left, z the distance along the view.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        internal Ray ScreenPointToRay(Vector3 screen)
        {
            float x = screen.x / Screen.width * 2 - 1, y = screen.y / Screen.height * 2 - 1;
            return new Ray(transform.position, transform.rotation * new Vector3(x * Tan * Aspect, y * Tan, 1));
        }

        /// <summary>World to camera space, where the camera looks along -z as in OpenGL.</summary>
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Quaternion inv = Quaternion.Inverse(transform.rotation);
                return Matrix4x4.Mul(Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, -1)),
                                     Matrix4x4.TRS(-(inv * transform.position), inv, Vector3.one));
            }
        }

        public Matrix4x4 cameraToWorldMatrix
        {
            get
            {
                return Matrix4x4.Mul(Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one),
                                     Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, -1)));
            }
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>Keeps what it was told to play; makes no sound.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public bool mute;
        [NonSerialized] internal bool playing;

        public void Play() { playing = clip != null; }

        public void Stop() { playing = false; }
    }

    /// <summary>Heights from 0 to 1 in a [row z, column x] grid spread over size.</summary>
    public class TerrainData : Object
    {
        float[,] heights = new float[33, 33];

        public Vector3 size = new Vector3(1000, 600, 1000);

        /// <summary>Samples a side; setting it clears the heights.</summary>
        public int heightmapResolution
        {
            get { return heights.GetLength(0); }
            set { heights = new float[value, value]; }
        }

        public int heightmapWidth { get { return heights.GetLength(1); } }
        public int heightmapHeight { get { return heights.GetLength(0); } }

        public float[,] GetHeights(int xBase, int yBase, int width, int height)
        {
            float[,] r = new float[height, width];
            for (int z = 0; z < height; z++)
                for (int x = 0; x < width; x++)
                    r[z, x] = heights[yBase + z, xBase + x];
            return r;
        }

        public void SetHeights(int xBase, int yBase, float[,] values)
        {
            for (int z = 0; z < values.GetLength(0); z++)
                for (int x = 0; x < values.GetLength(1); x++)
                    heights[yBase + z, xBase + x] = Mathf.Clamp(values[z, x], 0, 1);
        }

        internal float MaxHeight()
        {
            float m = 0;
            foreach (float h in heights) m = Math.Max(m, h);
            return m;
        }

        /// <summary>Bilinear height from 0 to 1 at a point given in 0..1 across x and z.</summary>
        internal float Interpolated(float u, float v)
        {
            float fx = Mathf.Clamp(u, 0, 1) * (heightmapWidth - 1), fz = Mathf.Clamp(v, 0, 1) * (heightmapHeight - 1);
            int x0 = (int)fx, z0 = (int)fz;
            int x1 = Math.Min(x0 + 1, heightmapWidth - 1), z1 = Math.Min(z0 + 1, heightmapHeight - 1);
            float tx = fx - x0, tz = fz - z0;
            float a = heights[z0, x0] + (heights[z0, x1] - heights[z0, x0]) * tx;
            float b = heights[z1, x0] + (heights[z1, x1] - heights[z1, x0]) * tx;
            return a + (b - a) * tz;
        }
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData;

        public Vector3 GetPosition() { return transform.position; }

        /// <summary>The height at a world point, above the terrain's own position.</summary>
        public float SampleHeight(Vector3 worldPosition)
        {
            Vector3 p = worldPosition - transform.position;
            return terrainData.Interpolated(p.x / terrainData.size.x, p.z / terrainData.size.z) * terrainData.size.y;
        }
    }
}
