/*
 * Accumulates vertices, optionally starting from a Clipper integer path, and makes a Contour.
 * Contour copies the list, so vertices added after build do not change contours already built.
 * pointAt throws on a bad index.
 */
using ClipperLib;
using TriangleNet.Geometry;
using UnityEngine;
using System.Collections.Generic;

public class ContourBuilder
{
    private List<GameVertex> vertices = new List<GameVertex>();

    public ContourBuilder()
    {
    }

    public ContourBuilder(List<IntPoint> path)
    {
        vertices = new List<GameVertex>();
        for (int i = 0; i < path.Count; i++)
        {
            vertices.Add(new GameVertex(path[i]));
        }
    }

    public void addVertex(GameVertex v)
    {
        vertices.Add(v);
    }

    public int count()
    {
        return vertices.Count;
    }

    public GameVertex pointAt(int i)
    {
        return vertices[i];
    }

    public Contour build()
    {
        return new Contour(vertices);
    }
}
