// Stand-in for the Clipper 6 library's ClipperLib namespace, handing the work to the Clipper2 package.
// Clipper: boolean operations on closed integer polygons (Clipper2's Clipper64), and the static
// SimplifyPolygons and CleanPolygons.
using System;
using System.Collections.Generic;
using C2 = Clipper2Lib;

namespace ClipperLib
{
    public class Clipper
    {
        // How close (in integer units) a vertex may come to the line through its neighbours before
        // CleanPolygons drops it: about one diagonal unit, so rounding jitter goes away.
        private const double CleanDistance = 1.415;

        private readonly C2.Clipper64 clipper = new C2.Clipper64();

        // Copies the paths in; paths of fewer than 3 points are left out. Answers whether any was added.
        public bool AddPaths(List<List<IntPoint>> paths, PolyType polyType, bool closed)
        {
            if (!closed)
            {
                throw new NotSupportedException("This Clipper stand-in handles closed paths only.");
            }
            C2.Paths64 added = new C2.Paths64();
            foreach (C2.Path64 path in ToPaths64(paths))
            {
                if (path.Count >= 3) added.Add(path);
            }
            if (added.Count == 0) return false;
            if (polyType == PolyType.ptSubject) clipper.AddSubject(added);
            else clipper.AddClip(added);
            return true;
        }

        // The solution list is emptied, then filled (it may be the very list that was added).
        public bool Execute(ClipType clipType, List<List<IntPoint>> solution, PolyFillType fillType)
        {
            C2.Paths64 result = new C2.Paths64();
            bool succeeded = clipper.Execute(ToClipType(clipType), ToFillRule(fillType), result);
            solution.Clear();
            if (succeeded) solution.AddRange(ToLists(result));
            return succeeded;
        }

        public bool Execute(ClipType clipType, PolyTree polytree, PolyFillType fillType)
        {
            polytree.Tree.Clear();
            return clipper.Execute(ToClipType(clipType), ToFillRule(fillType), polytree.Tree);
        }

        // The union of the polygons under the fill rule: polygons that do not cross themselves or each other.
        public static List<List<IntPoint>> SimplifyPolygons(List<List<IntPoint>> polys, PolyFillType fillType)
        {
            return ToLists(C2.Clipper.Union(ToPaths64(polys), ToFillRule(fillType)));
        }

        // Drops duplicate, too close and (nearly) collinear vertices; polygons left with fewer than
        // 3 vertices, or as thin triangles (which Clipper2's SimplifyPaths leaves as they are), are dropped.
        public static List<List<IntPoint>> CleanPolygons(List<List<IntPoint>> polys)
        {
            List<List<IntPoint>> cleaned = new List<List<IntPoint>>();
            foreach (List<IntPoint> path in ToLists(C2.Clipper.SimplifyPaths(ToPaths64(polys), CleanDistance, true)))
            {
                if (path.Count > 3 || (path.Count == 3 && !IsThinTriangle(path))) cleaned.Add(path);
            }
            return cleaned;
        }

        // Whether a corner of the triangle lies within CleanDistance of the line through the other two.
        private static bool IsThinTriangle(List<IntPoint> t)
        {
            double longest = 0;
            for (int i = 0; i < 3; i++)
            {
                double dx = t[(i + 1) % 3].X - t[i].X;
                double dy = t[(i + 1) % 3].Y - t[i].Y;
                longest = Math.Max(longest, Math.Sqrt(dx * dx + dy * dy));
            }
            double twiceArea = Math.Abs((double)(t[1].X - t[0].X) * (t[2].Y - t[0].Y) - (double)(t[1].Y - t[0].Y) * (t[2].X - t[0].X));
            return longest == 0 || twiceArea / longest < CleanDistance;
        }

        private static C2.ClipType ToClipType(ClipType clipType)
        {
            switch (clipType)
            {
                case ClipType.ctIntersection: return C2.ClipType.Intersection;
                case ClipType.ctUnion: return C2.ClipType.Union;
                case ClipType.ctDifference: return C2.ClipType.Difference;
                default: throw new ArgumentOutOfRangeException(nameof(clipType));
            }
        }

        private static C2.FillRule ToFillRule(PolyFillType fillType)
        {
            switch (fillType)
            {
                case PolyFillType.pftEvenOdd: return C2.FillRule.EvenOdd;
                default: throw new ArgumentOutOfRangeException(nameof(fillType));
            }
        }

        private static C2.Paths64 ToPaths64(List<List<IntPoint>> paths)
        {
            C2.Paths64 result = new C2.Paths64(paths.Count);
            foreach (List<IntPoint> path in paths)
            {
                C2.Path64 converted = new C2.Path64(path.Count);
                foreach (IntPoint point in path)
                {
                    converted.Add(new C2.Point64(point.X, point.Y));
                }
                result.Add(converted);
            }
            return result;
        }

        private static List<List<IntPoint>> ToLists(C2.Paths64 paths)
        {
            List<List<IntPoint>> result = new List<List<IntPoint>>(paths.Count);
            foreach (C2.Path64 path in paths)
            {
                List<IntPoint> converted = new List<IntPoint>(path.Count);
                foreach (C2.Point64 point in path)
                {
                    converted.Add(new IntPoint { X = point.X, Y = point.Y });
                }
                result.Add(converted);
            }
            return result;
        }
    }
}
