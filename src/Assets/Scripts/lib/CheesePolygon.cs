/*
 * Area made of one outer contour and zero or more hole contours, offering point tests, distance,
 * and conversion to Clipper integer paths and TriangleNet polygons. cutLongEdges and updateVertex
 * build new polygons rather than altering this one, and difference passes the work to
 * SlicedPolygon.
 */
using ClipperLib;
using TriangleNet.Geometry;
using UnityEngine;
using System.Collections.Generic;

public class CheesePolygon
{
    private readonly Contour contour;
    private readonly List<Contour> holes;
    /// <summary>
    /// Built on the first getSegments call and then reused; the same list object is returned each
    /// time.
    /// </summary>
    private List<Segment> segments;

    /// <summary>
    /// Keeps the given hole list itself, so later changes to that list show up in this polygon.
    /// </summary>
    public CheesePolygon(Contour contour, List<Contour> holes)
    {
        this.contour = contour;
        this.holes = holes;
    }

    public CheesePolygon(Contour contour)
    {
        this.contour = contour;
        holes = new List<Contour>();
    }

    /// <summary>
    /// A point counts as inside when it is inside the outer contour and inside no hole; the outer
    /// test runs first and returns early.
    /// </summary>
    public bool isPointInside(GameVertex vertex)
    {
        if (!contour.isPointInside(vertex)) return false;
        foreach (var hole in holes)
        {
            if (hole.isPointInside(vertex)) return false;
        }

        return true;
    }

    /// <summary>
    /// Outer contour path first, then one path per hole, in hole order.
    /// </summary>
    public List<List<IntPoint>> getPaths()
    {
        List<List<IntPoint>> paths = new List<List<IntPoint>>();
        paths.Add(contour.getPath());
        foreach (var hole in holes)
        {
            paths.Add(hole.getPath());
        }

        return paths;
    }

    public Set<GameVertex> getVertices()
    {
        Set<GameVertex> vertices = new Set<GameVertex>(contour.getVertices());
        foreach (var hole in holes)
        {
            vertices.addRange(hole.getVertices());
        }

        return vertices;
    }

    public List<Segment> getSegments()
    {
        if (segments != null) return segments;
        segments = new List<Segment>(contour.getSegments());
        foreach (var hole in holes)
        {
            segments.AddRange(hole.getSegments());
        }
        return segments;
    }

    public Set<Contour> getContours()
    {
        Set<Contour> contours = new Set<Contour>();
        contours.add(contour);
        contours.addRange(holes);
        return contours;
    }

    public Polygon toNetPoly()
    {
        Polygon poly = new Polygon();
        // The second argument flags a hole: false for the outer contour, true for each hole.
        poly.Add(contour.toNetContour(), false);
        foreach (var hole in holes)
        {
            poly.Add(hole.toNetContour(), true);
        }
        return poly;
    }

    public SlicedPolygon difference(List<SlicedPolygon> others)
    {
        return difference(0, others);
    }

    public SlicedPolygon difference(int offset, List<SlicedPolygon> others)
    {
        return new SlicedPolygon(this).difference(offset, others);
    }

    public CheesePolygon cutLongEdges()
    {
        var c = contour.cutLongEdges();
        var hs = new List<Contour>();
        foreach (var hole in holes)
        {
            hs.Add(hole.cutLongEdges());
        }

        return new CheesePolygon(c, hs);
    }

    public CheesePolygon updateVertex(GameVertex oldVertex, GameVertex newVertex)
    {
        var c = contour.updateVertex(oldVertex, newVertex);
        var hs = new List<Contour>();
        foreach (var hole in holes)
        {
            hs.Add(hole.updateVertex(oldVertex, newVertex));
        }

        return new CheesePolygon(c, hs);
    }

    /// <summary>
    /// Smallest distance to any edge of the outer contour or a hole; this measures distance to the
    /// boundary, so a point inside the area does not get 0.
    /// </summary>
    public float distanceTo(GameVertex v)
    {
        var minD = float.MaxValue;
        foreach (var hole in holes)
        {
            var d = hole.distanceTo(v);
            if (minD > d) minD = d;
        }

        return Mathf.Min(minD, contour.distanceTo(v));
    }
}
