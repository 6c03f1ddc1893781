/*
 * Holds a shape made of disjoint CheesePolygons, each an outer contour with holes, and runs
 * boolean operations on it through Clipper. Each operation flattens the pieces into integer paths,
 * lets Clipper compute with even-odd filling, and hands the result to the private path
 * constructor, which rebuilds the outer/hole nesting. Vertex updates, edge cutting and all boolean
 * operations return new SlicedPolygons instead of modifying this one. The segment list is built on
 * first request and then cached.
 */
using System.Collections.Generic;
using System;
using ClipperLib;
using UnityEngine;

public class SlicedPolygon
{
    /// <summary>
    /// These are the disjoint pieces; the constructors fill the list and nothing changes it
    /// afterwards.
    /// </summary>
    private readonly List<CheesePolygon> cheesePolygons;
    /// <summary>
    /// getSegments fills this lazily, and it stays valid for the object's life because the pieces
    /// never change.
    /// </summary>
    private List<Segment> segments;

    public SlicedPolygon() : this(new Contour()) { }

    public SlicedPolygon(Triangle triangle) : this(new Contour(triangle))
    {

    }

    public SlicedPolygon(Contour contour) : this(new CheesePolygon(contour))
    {

    }

    public SlicedPolygon(CheesePolygon cheesePolygon)
    {
        cheesePolygons = new List<CheesePolygon>();
        cheesePolygons.Add(cheesePolygon);
    }

    public SlicedPolygon(List<CheesePolygon> cheesePolygons)
    {
        this.cheesePolygons = new List<CheesePolygon>(cheesePolygons);
    }

    /// <summary>
    /// All triangles are unioned into paths first, then nested like any other Clipper result.
    /// </summary>
    public SlicedPolygon(List<Triangle> triangles) : this(getPathsFromTriangles(triangles))
    {

    }

    /// <summary>
    /// Turns arbitrary Clipper output into disjoint pieces: it simplifies and cleans the paths,
    /// drops invalid contours, then counts each contour's nesting depth as the number of other
    /// contours that contain it.
    /// </summary>
    private SlicedPolygon(List<List<IntPoint>> paths)
    {
        // SimplifyPolygons resolves self-intersections and overlaps under the even-odd rule;
        // CleanPolygons removes near-duplicate and collinear points.
        paths = Clipper.CleanPolygons(Clipper.SimplifyPolygons(paths, PolyFillType.pftEvenOdd));

        List<Contour> contours = new List<Contour>();
        List<CheesePolygonBuilder> builders = new List<CheesePolygonBuilder>();
        List<bool> toBeAdded = new List<bool>();
        List<List<int>> inside = new List<List<int>>();

        foreach (List<IntPoint> path in paths)
        {
            Contour contour = new ContourBuilder(path).build();
            if (contour.isValid())
            {
                contours.Add(contour);
                builders.Add(new CheesePolygonBuilder(contour));
                toBeAdded.Add(true);
                inside.Add(new List<int>());
            }
        }

        // Containment is recorded pairwise, testing each pair in both directions: inside[k] lists
        // the indices of the contours that enclose contour k.
        for (int i = 0; i < contours.Count; i++)
        {
            for (int j = i + 1; j < contours.Count; j++)
            {
                if (contours[i].isContourInside(contours[j]))
                {
                    inside[j].Add(i);
                }
                else if (contours[j].isContourInside(contours[i]))
                {
                    inside[i].Add(j);
                }
            }
        }

        for (int i = 0; i < contours.Count; i++)
        {
            // Under even-odd filling, an odd depth means a hole. For example, with an outer square
            // (depth 0), a hole in it (depth 1) and an island in that hole (depth 2), the hole is
            // attached to the square and the island stays a separate piece.
            if (inside[i].Count % 2 == 1)
            {
                toBeAdded[i] = false;
                int directFather = 0;
                foreach (int father in inside[i])
                {
                    // The direct parent is the enclosing contour one level shallower. With
                    // contours nested 0 ⊃ 1 ⊃ 2 ⊃ 3, contour 3 has enclosers {0, 1, 2} and picks
                    // 2, whose own count is 2; if none matches it stays at index 0.
                    if (inside[father].Count == inside[i].Count - 1)
                    {
                        directFather = father;
                    }

                }
                builders[directFather].addHole(contours[i]);
            }
        }

        cheesePolygons = new List<CheesePolygon>();

        for (int i = 0; i < contours.Count; i++)
        {
            if (toBeAdded[i])
            {
                // Only even-depth contours become pieces, and each carries the holes attached to
                // it above.
                cheesePolygons.Add(builders[i].build());
            }
        }
    }

    public bool isPointInside(GameVertex vertex)
    {
        foreach (CheesePolygon cheesePolygon in cheesePolygons)
        {
            if (cheesePolygon.isPointInside(vertex)) return true;
        }
        return false;
    }

    public List<CheesePolygon> getDisjointCheesePolygons()
    {
        return new List<CheesePolygon>(cheesePolygons);
    }

    /// <summary>
    /// Flattens every piece, outer contours and holes alike, into one path list; Clipper's even-odd
    /// rule tells them apart again by nesting.
    /// </summary>
    private List<List<IntPoint>> getPaths()
    {
        List<List<IntPoint>> paths = new List<List<IntPoint>>();

        foreach (CheesePolygon cheese in cheesePolygons)
        {
            paths.AddRange(cheese.getPaths());
        }

        return paths;
    }

    public SlicedPolygon cutLongEdges()
    {
        List<CheesePolygon> cheesePolygons = new List<CheesePolygon>();

        foreach (CheesePolygon cheesePolygon in this.cheesePolygons)
        {
            cheesePolygons.Add(cheesePolygon.cutLongEdges());
        }

        return new SlicedPolygon(cheesePolygons);
    }

    public SlicedPolygon updateVertex(GameVertex oldVertex, GameVertex newVertex)
    {
        List<CheesePolygon> cheesePolygons = new List<CheesePolygon>();
        foreach (CheesePolygon cheesePolygon in this.cheesePolygons)
        {
            cheesePolygons.Add(cheesePolygon.updateVertex(oldVertex, newVertex));
        }
        return new SlicedPolygon(cheesePolygons);
    }

    public Set<GameVertex> getVertices()
    {
        Set<GameVertex> vertices = new Set<GameVertex>();

        foreach (CheesePolygon cheesePolygon in cheesePolygons)
        {
            vertices.addRange(cheesePolygon.getVertices());
        }

        return vertices;
    }

    public List<Segment> getSegments()
    {
        // After the first call, every later call returns the same list instance.
        if (segments != null)
        {
            return segments;
        }

        segments = new List<Segment>();

        foreach (CheesePolygon cheesePolygon in cheesePolygons)
        {
            segments.AddRange(cheesePolygon.getSegments());
        }

        return segments;
    }

    public Set<Contour> getContours()
    {
        Set<Contour> contours = new Set<Contour>();
        foreach (CheesePolygon cheesePolygon in cheesePolygons)
        {
            contours.addRange(cheesePolygon.getContours());
        }
        return contours;
    }

    public Boolean isSelfIntersecting()
    {
        List<Segment> allSegments = getSegments();
        // Every ordered pair is checked, so each pair is tested twice. The same instance is
        // skipped, and segments that touch only through a shared endpoint are not counted.
        foreach (Segment s1 in allSegments)
        {
            foreach (Segment s2 in allSegments)
            {
                if (s1 != s2 && s1.intersect(s2) && s1.vertexShared(s2) == null)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public Boolean intersect(Segment toBeTested)
    {
        // This call only fills the segments cache, which the loop below reads directly.
        getSegments();
        foreach (Segment toTest in segments)
        {
            if (toTest.intersect(toBeTested))
            {
                return true;
            }
        }
        return false;
    }

    public Set<GameVertex> getIntersectionPoints(Segment toBeTested)
    {
        getSegments();
        Set<GameVertex> result = new Set<GameVertex>();

        foreach (Segment toTest in segments)
        {
            if (toTest.intersect(toBeTested))
            {
                // The point on the polygon edge nearest to the tested segment stands in for the
                // crossing point.
                result.add(toTest.closestPointTo(toBeTested));
            }
        }

        return result;
    }

    public SlicedPolygon union(Contour other)
    {
        return union(new SlicedPolygon(other));
    }

    public SlicedPolygon union(SlicedPolygon other)
    {
        List<List<IntPoint>> solution = new List<List<IntPoint>>();

        Clipper clipper = new Clipper();
        clipper.AddPaths(getPaths(), PolyType.ptSubject, true);
        clipper.AddPaths(other.getPaths(), PolyType.ptClip, true);
        // Even-odd filling applies to each input's own paths, so holes stay holes while the two
        // shapes merge.
        clipper.Execute(ClipType.ctUnion, solution, PolyFillType.pftEvenOdd);

        return new SlicedPolygon(solution);
    }

    public SlicedPolygon union(List<SlicedPolygon> others)
    {
        List<List<IntPoint>> paths = getPaths();

        // Folds the list in order, feeding each union result back in as the next subject; an empty
        // list just re-nests this polygon's own paths.
        for (int k = 0; k < others.Count; k++)
        {
            List<List<IntPoint>> solution = new List<List<IntPoint>>();

            Clipper clipper = new Clipper();
            clipper.AddPaths(paths, PolyType.ptSubject, true);
            clipper.AddPaths(others[k].getPaths(), PolyType.ptClip, true);
            clipper.Execute(ClipType.ctUnion, solution, PolyFillType.pftEvenOdd);

            paths = solution;

        }

        return new SlicedPolygon(paths);
    }

    public SlicedPolygon intersection(SlicedPolygon other)
    {
        List<List<IntPoint>> solution = new List<List<IntPoint>>();

        Clipper clipper = new Clipper();
        clipper.AddPaths(getPaths(), PolyType.ptSubject, true);
        clipper.AddPaths(other.getPaths(), PolyType.ptClip, true);
        clipper.Execute(ClipType.ctIntersection, solution, PolyFillType.pftEvenOdd);

        return new SlicedPolygon(solution);
    }

    public SlicedPolygon difference(SlicedPolygon other)
    {
        List<List<IntPoint>> solution = new List<List<IntPoint>>();

        Clipper clipper = new Clipper();
        clipper.AddPaths(getPaths(), PolyType.ptSubject, true);
        clipper.AddPaths(other.getPaths(), PolyType.ptClip, true);
        clipper.Execute(ClipType.ctDifference, solution, PolyFillType.pftEvenOdd);

        return new SlicedPolygon(solution);
    }

    public SlicedPolygon difference(List<SlicedPolygon> others)
    {
        return difference(0, others);
    }

    /// <summary>
    /// Subtracts others[offset] onward one at a time and ignores earlier entries; an offset at or
    /// past the end only re-nests the shape.
    /// </summary>
    public SlicedPolygon difference(int offset, List<SlicedPolygon> others)
    {
        List<List<IntPoint>> paths = getPaths();

        for (int k = offset; k < others.Count; k++)
        {
            List<List<IntPoint>> solution = new List<List<IntPoint>>();

            Clipper clipper = new Clipper();
            clipper.AddPaths(paths, PolyType.ptSubject, true);
            clipper.AddPaths(others[k].getPaths(), PolyType.ptClip, true);
            clipper.Execute(ClipType.ctDifference, solution, PolyFillType.pftEvenOdd);

            paths = solution;

        }

        return new SlicedPolygon(paths);
    }

    public float distanceTo(GameVertex v)
    {
        // Takes the minimum over all pieces; with no pieces the result stays float.MaxValue.
        float minDistance = float.MaxValue;
        foreach (CheesePolygon cheesePolygon in cheesePolygons)
        {
            float newDistance = cheesePolygon.distanceTo(v);
            if (minDistance > newDistance) minDistance = newDistance;
        }
        return minDistance;
    }

    private static List<List<IntPoint>> getPathsFromTriangles(List<Triangle> triangles)
    {
        List<List<IntPoint>> paths = new List<List<IntPoint>>();

        // Triangles are added one at a time to the growing union; each triangle's contour goes
        // through a one-piece SlicedPolygon to get its paths.
        foreach (Triangle triangle in triangles)
        {
            Clipper clipper = new Clipper();
            clipper.AddPaths(paths, PolyType.ptSubject, true);
            clipper.AddPaths(new SlicedPolygon(triangle.getContour()).getPaths(), PolyType.ptClip, true);
            clipper.Execute(ClipType.ctUnion, paths, PolyFillType.pftEvenOdd);
        }
        return paths;
    }

    /// <summary>
    /// Unions the paths into a Clipper PolyTree, which records outer and hole nesting as a tree
    /// instead of a flat list.
    /// </summary>
    private static PolyTree getPolyTreeFromPaths(List<List<IntPoint>> paths)
    {
        Clipper clipper = new Clipper();
        PolyTree polyTree = new PolyTree();

        clipper.AddPaths(paths, PolyType.ptSubject, true);
        clipper.Execute(ClipType.ctUnion, polyTree, PolyFillType.pftEvenOdd);

        return polyTree;
    }

}
