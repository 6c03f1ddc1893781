// Stand-in for Unity's UnityEngine.Mesh and UnityEngine.MeshFilter: mesh data held as plain arrays.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];

        // Per-vertex normals: the normalised sum of the normals of the triangles around each vertex.
        public void RecalculateNormals()
        {
            Vector3[] result = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
                Vector3 n = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
                result[a] += n;
                result[b] += n;
                result[c] += n;
            }
            for (int i = 0; i < result.Length; i++) result[i] = result[i].normalized;
            normals = result;
        }

        // Nothing reads mesh bounds here.
        public void RecalculateBounds()
        {
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }

        public Mesh sharedMesh
        {
            get { return mesh; }
            set { mesh = value; }
        }
    }
}
