/*
 * A terrain mesh vertex that records the segments touching it and loosens equality to match
 * positions that round to the same whole-number grid point.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class TerrainVertex : GameVertex
{
    private List<TerrainSegment> segments = new List<TerrainSegment>();
    public TerrainVertex(Vector2 point) : base(point)
    {

    }

    public TerrainVertex(double x, double y) : base(x, y)
    {

    }

    public void link(TerrainSegment s)
    {
        this.segments.Add(s);
    }

    public override bool Equals(System.Object obj)
    {
        // If parameter is null return false.
        TerrainVertex p = obj as TerrainVertex;
        if (p == null)
        {
            return false;
        }

        // Return true if the fields match:
        return (p.vec - this.vec).magnitude < 1f && p.GetHashCode() == this.GetHashCode();
    }

    public override int GetHashCode()
    {
        // Rounds each coordinate and packs them as x*10000 + y, so (2.4, 3.6) gives 20004; Equals
        // also requires the two points to be under 1 unit apart.
        return (int) (Mathf.Round(vec.x) * 10000f + Mathf.Round(vec.y));
    }

}
