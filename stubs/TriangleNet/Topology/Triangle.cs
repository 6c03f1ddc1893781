// Stand-in for Triangle.NET (TriangleNet.Topology.Triangle): a triangle of a mesh, its corners
// counterclockwise.
using TriangleNet.Geometry;

namespace TriangleNet.Topology
{
    public class Triangle : ITriangle
    {
        private readonly Vertex[] vertices;

        internal Triangle(Vertex v0, Vertex v1, Vertex v2)
        {
            vertices = new[] { v0, v1, v2 };
        }

        public Vertex GetVertex(int index)
        {
            return vertices[index];
        }
    }
}
