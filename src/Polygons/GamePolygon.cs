/*
 * Shows a SlicedPolygon as a mesh. addToGame triangulates the shape through
 * Triangulation.triangulateForDisplay, builds a Unity Mesh with UVs from the overridable
 * generateUV, and assigns it to the filter that GameMesh created. The Contour and CheesePolygon
 * constructors wrap their input into a SlicedPolygon. update swaps the shape and rebuilds the mesh
 * by removing and re-adding it.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class GamePolygon : GameMesh
{
    protected SlicedPolygon slicedPolygon;


    public GamePolygon(SlicedPolygon slicedPolygon)
    {
        this.slicedPolygon = slicedPolygon;
    }

    public GamePolygon(CheesePolygon cheesePolygon) : this(new SlicedPolygon(cheesePolygon))
    {

    }

    public GamePolygon(Contour contour) : this(new CheesePolygon(contour))
    {

    }

    public void update(SlicedPolygon slicedPolygon)
    {
        this.slicedPolygon = slicedPolygon;

        // The mesh is only rebuilt while it is shown; otherwise the new shape is picked up on the
        // next addToGame.
        if (this.isAddedToGame)
        {
            this.removeFromGame();
            this.addToGame();
        }
    }

    public void update(Contour contour)
    {
        this.update(new SlicedPolygon(contour));
    }

    public override void addToGame()
    {
        // This runs first so that the filter exists when the mesh is assigned below.
        base.addToGame();
        List<int> triangles;
        List<Vector3> vertices;

        Triangulation.triangulateForDisplay(this, this.z, out triangles, out vertices);

        Mesh mesh = new Mesh();

        mesh.vertices = vertices.ToArray();
        mesh.triangles = triangles.ToArray();
        mesh.uv = this.generateUV(vertices);


        mesh.RecalculateNormals();
        mesh.RecalculateBounds();

        this.filter.mesh = mesh;
    }

    protected virtual Vector2[] generateUV(List<Vector3> vertices)
    {
        Vector2[] uv = new Vector2[vertices.Count];
        for (int i = 0; i < uv.Length; i++)
        {
            // This is a planar mapping: a vertex at (500, 250) gets UV (0.5, 0.25), so UV 1
            // corresponds to 1000 world units.
            uv[i] = new Vector2(vertices[i].x / 1000f, vertices[i].y / 1000f);
        }

        return uv;
    }

    public SlicedPolygon getSlicedPolygon()
    {
        return slicedPolygon;
    }

    public bool isPointInside(GameVertex point)
    {
        return this.slicedPolygon.isPointInside(point);
    }
}
