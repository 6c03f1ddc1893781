// Stand-in for Triangle.NET (TriangleNet.Geometry.Contour): a closed ring of vertices (the last joins
// the first), in either orientation.
using System.Collections.Generic;

namespace TriangleNet.Geometry
{
    public class Contour
    {
        internal readonly List<Vertex> Points;

        public Contour(IEnumerable<Vertex> points)
        {
            Points = new List<Vertex>(points);
        }
    }
}
