/*
 * Closed outline stored as an ordered vertex list, with the last vertex joined back to the first.
 * Every constructor copies or freshly builds the vertex list and no member changes it afterwards,
 * so the edge list is built once and cached. The operations that change the shape, cutLongEdges
 * and updateVertex, return new contours.
 */
using ClipperLib;
using TriangleNet.Geometry;
using UnityEngine;
using System.Collections.Generic;

public class Contour
{
    private List<GameVertex> vertices;
    private List<Segment> segments = null;

    public Contour()
    {
        vertices = new List<GameVertex>();
    }

    public Contour(Triangle triangle)
    {
        vertices = new List<GameVertex>();
        for (int i = 0; i < 3; i++)
        {
            vertices.Add(triangle[i]);
        }
    }

    public Contour(List<GameVertex> list)
    {
        vertices = new List<GameVertex>(list);
    }

    /// <summary>
    /// Fewer than 3 vertices cannot enclose an area.
    /// </summary>
    public bool isValid()
    {
        return vertices.Count >= 3;
    }

    /// <summary>
    /// Even-odd ray cast: for each edge that straddles the horizontal line through point, inside
    /// flips when the crossing lies right of point, and an odd number of flips means inside. The
    /// half-open test counts a vertex lying exactly on that line once and skips horizontal edges,
    /// so the division never has a zero denominator.
    /// </summary>
    public bool isPointInside(GameVertex point)
    {
        int j = vertices.Count - 1;
        bool inside = false;
        for (int i = 0; i < vertices.Count; j = i++)
        {
            if( ((vertices[i].y() <= point.y()) && (point.y() < vertices[j].y()))  || 
                ((vertices[j].y() <= point.y()) && ( point.y() < vertices[i].y()) ) )
                if (point.x() < (vertices[j].x() - vertices[i].x()) * (point.y() - vertices[i].y()) / (vertices[j].y() - vertices[i].y()) + vertices[i].x())
                    inside = !inside;
        }

        return inside;
    }

    /// <summary>
    /// Checks only the other contour's vertices, not whether its edges cross this outline.
    /// </summary>
    public bool isContourInside(Contour other)
    {
        foreach (var v in other.vertices)
        {
            if (!isPointInside(v)) return false;
        }
        return true;
    }

    public TriangleNet.Geometry.Contour toNetContour()
    {
        List<TriangleNet.Geometry.Vertex> verts = new List<TriangleNet.Geometry.Vertex>();
        for (int i = 0; i < vertices.Count; i++)
        {
            // Coordinates come from each vertex's integer point, the same values getPath hands to
            // Clipper.
            verts.Add(new TriangleNet.Geometry.Vertex(vertices[i].getIntPoint().X, vertices[i].getIntPoint().Y));
        }

        return new TriangleNet.Geometry.Contour(verts);
    }

    public List<IntPoint> getPath()
    {
        List<IntPoint> path = new List<IntPoint>();
        foreach (var v in vertices)
        {
            path.Add(v.getIntPoint());
        }

        return path;
    }

    public int count()
    {
        return vertices.Count;
    }

    public GameVertex this[int index]
    {
        get
        {
            // Out-of-range indices return null instead of throwing.
            if (index >= 0 && index < vertices.Count)
                return vertices[index];
            else
                return null;
        }

        set
        {
        }
    }

    public Set<GameVertex> getVertices()
    {
        return new Set<GameVertex>(vertices);
    }

    public List<Segment> getSegments()
    {
        constructSegments();
        return segments;
    }

    /// <summary>
    /// Repeatedly splits at its midpoint the first edge longer than MAX_DISTANCE_IN_CONTOUR,
    /// closing edge included, and restarts the scan until no edge is too long. Example with a limit
    /// of 100: an edge of 250 becomes two of 125, then each splits again into four edges of 62.5.
    /// </summary>
    public Contour cutLongEdges()
    {
        List<GameVertex> newVertices = new List<GameVertex>(vertices);
        bool final = false;
        do
        {
            final = true;
            for (var i = 0; i < newVertices.Count; i++)
            {
                var nextIndex = (i + 1) % newVertices.Count;
                if (newVertices[i].distance(newVertices[nextIndex]) > Constants.MAX_DISTANCE_IN_CONTOUR)
                {
                    newVertices.Insert(i + 1, (newVertices[i] + newVertices[nextIndex]) / 2);
                    final = false;
                    break;
                }
            }
        } while (!final);

        return new Contour(newVertices);
    }

    public Contour updateVertex(GameVertex oldVertex, GameVertex newVertex)
    {
        var newVertices = new List<GameVertex>();

        foreach (var v in vertices)
        {
            // Replaces every vertex equal to oldVertex, so repeated copies all move.
            if (v.Equals(oldVertex))
                newVertices.Add(newVertex);
            else
                newVertices.Add(v);
        }

        return new Contour(newVertices);
    }

    /// <summary>
    /// An empty contour yields float.MaxValue.
    /// </summary>
    public float distanceTo(GameVertex v)
    {
        constructSegments();
        var minD = float.MaxValue;
        foreach (var seg in segments)
        {
            var d = seg.distanceTo(v);
            if (minD > d) minD = d;
        }
        return minD;
    }

    private void constructSegments()
    {
        if (segments != null) return;
        segments = new List<Segment>();
        for (int i = 0; i < vertices.Count; i++)
        {
            // The modulo adds the closing edge from the last vertex back to the first.
            segments.Add(new Segment(vertices[i], vertices[(i + 1) % vertices.Count]));
        }
    }
}
