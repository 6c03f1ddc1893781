// Stand-in for Triangle.NET (TriangleNet.Geometry.ITriangle): a triangle of a mesh.
namespace TriangleNet.Geometry
{
    public interface ITriangle
    {
        // Corners 0, 1, 2 go counterclockwise.
        Vertex GetVertex(int index);
    }
}
