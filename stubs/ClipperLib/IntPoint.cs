// Stand-in for the Clipper 6 library's ClipperLib namespace, handing the work to the Clipper2 package.
// IntPoint: a point with integer coordinates.
namespace ClipperLib
{
    public struct IntPoint
    {
        public long X;
        public long Y;

        // Rounds to the nearest integer, so that a point turned into floats and back lands on itself.
        public IntPoint(double x, double y)
        {
            X = (long)System.Math.Round(x);
            Y = (long)System.Math.Round(y);
        }
    }
}
