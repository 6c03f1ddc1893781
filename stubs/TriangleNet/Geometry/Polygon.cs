// Stand-in for Triangle.NET (TriangleNet.Geometry.Polygon): outer contours and holes, and their
// triangulation. Triangulate covers the region (the outer contours less the holes) exactly, with
// counterclockwise triangles whose corners are the input vertices only; the quality options are
// taken as given and left unused (no points are added, so no area bound or angle refinement).
using System.Collections.Generic;
using TriangleNet.Meshing;

namespace TriangleNet.Geometry
{
    public class Polygon
    {
        private readonly List<Contour> outers = new List<Contour>();
        private readonly List<Contour> holes = new List<Contour>();

        public void Add(Contour contour, bool hole)
        {
            if (hole) holes.Add(contour);
            else outers.Add(contour);
        }

        public IMesh Triangulate(QualityOptions quality)
        {
            return new Mesh(EarClipper.Triangulate(outers, holes));
        }
    }
}
