// Stand-in for Triangle.NET (TriangleNet.Geometry.Point): a point of the plane.
namespace TriangleNet.Geometry
{
    public class Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }
    }
}
