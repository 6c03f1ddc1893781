// Stand-in for Triangle.NET (TriangleNet.Geometry.Vertex): an input point of a polygon, and a corner
// of the triangles made from it.
namespace TriangleNet.Geometry
{
    public class Vertex : Point
    {
        public Vertex(double x, double y) : base(x, y)
        {
        }
    }
}
