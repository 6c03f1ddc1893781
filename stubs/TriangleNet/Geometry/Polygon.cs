// Stand-in for Triangle.NET (TriangleNet.Geometry.Polygon): outer contours and holes, and their
// triangulation, handed to the Clipper2 package. Triangulate covers the region (the outer contours less
// the holes) exactly, with counterclockwise triangles whose corners are the input vertices, one Vertex a
// position; the quality options are taken as given and left unused (no points are added).
using System.Collections.Generic;
using Clipper2Lib;
using TriangleNet.Meshing;

namespace TriangleNet.Geometry
{
    public class Polygon
    {
        private readonly Paths64 paths = new Paths64();

        public void Add(Contour contour, bool hole)
        {
            Path64 path = new Path64();
            foreach (Vertex v in contour.Points) path.Add(new Point64(v.X, v.Y));
            if ((Clipper.Area(path) < 0) != hole) path.Reverse();
            paths.Add(path);
        }

        public IMesh Triangulate(QualityOptions quality)
        {
            Paths64 solution;
            Clipper.Triangulate(paths, out solution);
            Dictionary<Point64, Vertex> vertices = new Dictionary<Point64, Vertex>();
            List<Topology.Triangle> triangles = new List<Topology.Triangle>();
            foreach (Path64 triangle in solution)
            {
                if (Clipper.Area(triangle) < 0) triangle.Reverse();
                Vertex[] corners = new Vertex[3];
                for (int i = 0; i < 3; i++)
                {
                    if (!vertices.TryGetValue(triangle[i], out corners[i]))
                    {
                        corners[i] = new Vertex(triangle[i].X, triangle[i].Y);
                        vertices[triangle[i]] = corners[i];
                    }
                }
                triangles.Add(new Topology.Triangle(corners[0], corners[1], corners[2]));
            }
            return new Mesh(triangles);
        }
    }
}
