// Stand-in for Triangle.NET (TriangleNet.Mesh): the triangles a triangulation made.
using System.Collections.Generic;
using TriangleNet.Meshing;
using TriangleNet.Topology;

namespace TriangleNet
{
    internal class Mesh : IMesh
    {
        public Mesh(List<Triangle> triangles)
        {
            Triangles = triangles;
        }

        public ICollection<Triangle> Triangles { get; }
    }
}
