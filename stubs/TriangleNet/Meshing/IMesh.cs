// Stand-in for Triangle.NET (TriangleNet.Meshing.IMesh): the result of a triangulation.
using System.Collections.Generic;
using TriangleNet.Topology;

namespace TriangleNet.Meshing
{
    public interface IMesh
    {
        ICollection<Triangle> Triangles { get; }
    }
}
