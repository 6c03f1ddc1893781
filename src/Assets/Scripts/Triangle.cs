/*
 * A triangle of three GameVertex corners with its three edges built once, used for
 * point-in-triangle tests, edge and corner sharing between triangles, and distances measured along
 * its edges. All geometry is done in the XY plane.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Triangle
{

    protected GameVertex first, second, third;
    protected List<Segment> segments;

    /// <summary>
    /// The edges are built at construction and are not rebuilt, since the corner fields are not
    /// reassigned anywhere in the class.
    /// </summary>
    public Triangle(GameVertex v1, GameVertex v2, GameVertex v3)
    {
        first = v1;
        second = v2;
        third = v3;
        createSegments();
    }

    private void createSegments()
    {
        segments = new List<Segment>();
        segments.Add(new Segment(first, second));
        segments.Add(new Segment(second, third));
        segments.Add(new Segment(third, first));
    }

    /// <summary>
    /// Indices 0 to 2 return the corners in construction order; any other index gives null. The
    /// setter ignores the value.
    /// </summary>
    public GameVertex this[int index]
    {
        get
        {
            if (index == 0) return first;
            else if (index == 1) return second;
            else if (index == 2) return third;
            else return null;
        }
        set
        {
        }

    }

    public Contour getContour()
    {
        ContourBuilder builder = new ContourBuilder();
        builder.addVertex(first);
        builder.addVertex(second);
        builder.addVertex(third);
        return builder.build();
    }

    /// <summary>
    /// Twice the signed area of p1 p2 p3; its sign tells which side of the line p2-p3 p1 lies on.
    /// </summary>
    private float sign(Vector2 p1, Vector2 p2, Vector2 p3)
    {
        return (p1.x - p3.x) * (p2.y - p3.y) - (p2.x - p3.x) * (p1.y - p3.y);
    }

    /// <summary>
    /// The point is inside when it lies on the same side of all three edges. For the triangle
    /// (0,0), (1,0), (0,1) and p = (0.2,0.2), the signs are 0.2, 0.6 and 0.2, so all three flags
    /// are false and the point counts as inside. Converting to Vector2 drops z.
    /// </summary>
    public bool isPointInside(GameVertex p)
    {
        bool d1 = sign(p.getVector(), first.getVector(), second.getVector()) <= 0.0f;
        bool d2 = sign(p.getVector(), second.getVector(), third.getVector()) <= 0.0f;
        bool d3 = sign(p.getVector(), third.getVector(), first.getVector()) <= 0.0f;
        return d1 == d2 && d2 == d3;
    }

    /// <summary>
    /// Returns the last of this triangle's edges that equals an edge of the other triangle, or null
    /// when none match.
    /// </summary>
    public Segment edgeShared(Triangle other)
    {
        Segment res = null;
        foreach (Segment seg1 in segments)
        {
            foreach (Segment seg2 in other.segments)
            {
                if (seg1.Equals(seg2)) res = seg1;
            }
        }
        return res;
    }

    /// <summary>
    /// Checks the corner pairs in a fixed order and reports only the first match. When there is no
    /// match, shared is a new vertex at (NaN, NaN).
    /// </summary>
    public bool vertexShared(Triangle other, out GameVertex shared)
    {
        bool res = false;
        shared = new GameVertex(new Vector2(float.NaN, float.NaN));

        if (first == other.first)
        {
            shared = first;
            res = true;
        }
        else if (first == other.second)
        {
            shared = first;
            res = true;
        }
        else if (first == other.third)
        {
            shared = first;
            res = true;
        }
        else if (second == other.first)
        {
            shared = second;
            res = true;
        }
        else if (second == other.second)
        {
            shared = second;
            res = true;
        }
        else if (second == other.third)
        {
            shared = second;
            res = true;
        }
        else if (third == other.first)
        {
            shared = third;
            res = true;
        }
        else if (third == other.second)
        {
            shared = third;
            res = true;
        }
        else if (third == other.third)
        {
            shared = third;
            res = true;
        }

        return res;
    }

    /// <summary>
    /// Smallest distance from any of the three edges to the segment; the max versions below keep
    /// the largest instead.
    /// </summary>
    public float minDistanceTo(Segment seg)
    {
        float res = float.MaxValue;
        foreach (Segment seg2 in segments)
        {
            res = Math.Min(res, seg2.distanceTo(seg));
        }
        return res;
    }

    public float maxDistanceTo(Segment seg)
    {
        float res = float.MinValue;
        foreach (Segment seg2 in segments)
        {
            res = Math.Max(res, seg2.distanceTo(seg));
        }
        return res;
    }

    public float minDistanceTo(GameVertex pt)
    {
        float res = float.MaxValue;
        foreach (Segment seg2 in segments)
        {
            res = Math.Min(res, seg2.distanceTo(pt));
        }
        return res;
    }

    public float maxDistanceTo(GameVertex pt)
    {
        float res = float.MinValue;
        foreach (Segment seg2 in segments)
        {
            res = Math.Max(res, seg2.distanceTo(pt));
        }
        return res;
    }
}
