/*
 * Collects an outer contour and its holes, then makes a CheesePolygon. build passes this builder's
 * own hole list, so holes added after build also appear in the built polygon.
 */
using ClipperLib;
using TriangleNet.Geometry;
using UnityEngine;
using System.Collections.Generic;

public class CheesePolygonBuilder
{
    private Contour contour;
    private List<Contour> holes;

    public CheesePolygonBuilder(Contour contour)
    {
        this.contour = contour;
        holes = new List<Contour>();
    }

    public Contour getContour()
    {
        return contour;
    }

    public void addHole(Contour hole)
    {
        holes.Add(hole);
    }

    public CheesePolygon build()
    {
        return new CheesePolygon(contour, holes);
    }
}
