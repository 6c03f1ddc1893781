/*
 * A terrain edge between two TerrainVertex ends that records up to two adjacent TerrainTriangles,
 * so a triangle can find its neighbour across the edge.
 */
using UnityEngine;


public class TerrainSegment : Segment
{
    private TerrainVertex v1;
    private TerrainVertex v2;

    private TerrainTriangle t1 = null;
    private TerrainTriangle t2 = null;

    public TerrainSegment(TerrainVertex firstPoint, TerrainVertex secondPoint) : base(firstPoint, secondPoint)
    {
        this.v1 = firstPoint;
        this.v2 = secondPoint;
    }

    /// <summary>
    /// The first call fills t1, and any later call overwrites t2.
    /// </summary>
    public void link(TerrainTriangle terrainTriangle)
    {
        if (this.t1 == null)
        {
            this.t1 = terrainTriangle;
        }
        else
        {
            this.t2 = terrainTriangle;
        }
    }

    /// <summary>
    /// Returns the triangle on the other side, or null for a border edge or for a triangle not
    /// linked to this edge.
    /// </summary>
    public TerrainTriangle getOther(TerrainTriangle terrainTriangle)
    {
        if (this.t1 == terrainTriangle)
        {
            return this.t2;
        }
        

        if (this.t2 == terrainTriangle)
        {
            return this.t1;
        }

        return null;
    }

    public bool hasTwoTriangles()
    {
        return this.t1 != null && this.t2 != null;
    }

}
