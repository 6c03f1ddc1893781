/*
 * A triangle of the terrain mesh that knows its three TerrainSegment edges and its DTerrain, so it
 * can list the triangles across its edges. All three edges must be linked before neighbours are
 * requested, because getNeighborgs dereferences s1, s2 and s3 and caches its first result.
 * previous, weight and processed are public mutable slots that this class never reads itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class TerrainTriangle : Triangle
{
    private TerrainVertex v1;
    private TerrainVertex v2;
    private TerrainVertex v3;
    private TerrainSegment s1;
    private TerrainSegment s2;
    private TerrainSegment s3;

    private DTerrain terrain;

    private List<TerrainTriangle> neighborgs = null;


    public TerrainTriangle(TerrainVertex v1, TerrainVertex v2, TerrainVertex v3, DTerrain terrain) : base(v1, v2, v3)
    {
        this.v1 = v1;
        this.v2 = v2;
        this.v3 = v3;
        this.terrain = terrain;
    }

    public void link(TerrainSegment s)
    {
        // Matches the segment to an edge slot in either direction: s1 joins v1–v2, s2 joins v2–v3
        // and s3 joins v3–v1. The comparison uses GameVertex ==, which checks float positions.
        if (s.getFirstPoint() == v1 && s.getSecondPoint() == v2)
        {
            this.s1 = s;
        }
        else if (s.getFirstPoint() == v2 && s.getSecondPoint() == v1)
        {
            this.s1 = s;
        }
        else if (s.getFirstPoint() == v2 && s.getSecondPoint() == v3)
        {
            this.s2 = s;
        }
        else if (s.getFirstPoint() == v3 && s.getSecondPoint() == v2)
        {
            this.s2 = s;
        }
        else if (s.getFirstPoint() == v3 && s.getSecondPoint() == v1)
        {
            this.s3 = s;
        }
        else if (s.getFirstPoint() == v1 && s.getSecondPoint() == v3)
        {
            this.s3 = s;
        }
        else
        {
            Debug.Log("Bad link");
        }
    }

    public bool hasThreeNeighbors()
    {
        return this.s1.hasTwoTriangles() && this.s2.hasTwoTriangles() && this.s3.hasTwoTriangles();
    }

    public DTerrain getTerrain()
    {
        return this.terrain;
    }

    public List<TerrainTriangle> getNeighborgs()
    {
        // The list is built once, so links made after the first call are not reflected in it.
        if(this.neighborgs != null)
        {
            return this.neighborgs;
        }

        this.neighborgs = new List<TerrainTriangle>();

        this.addNeighborgs(s1);
        this.addNeighborgs(s2);
        this.addNeighborgs(s3);

        return this.neighborgs;
    }

    private void addNeighborgs(TerrainSegment segment)
    {
        TerrainTriangle neighbor = segment.getOther(this);
        if (neighbor != null)
        {
            neighborgs.Add(neighbor);
        }
    }

    public TerrainTriangle previous { get; set; }

    public double weight { get; set; }

    public bool processed { get; set; }

}
