/*
 * A terrain area on the map. It is a GamePolygon tied to a DTerrain: it is drawn with that
 * terrain's material and passed to Triangulation.triangulateForTerrain to fill shared vertex,
 * segment and triangle sets. It can also be built as an axis-aligned square centred on a point.
 */
using UnityEngine;

public class MapPolygon : GamePolygon
{
    private DTerrain terrain;

    public MapPolygon(SlicedPolygon slicedPolygon, DTerrain terrain) : base(slicedPolygon)
    {
        this.terrain = terrain;
    }

    public MapPolygon(Contour contour, DTerrain terrain) : this(new SlicedPolygon(contour), terrain)
    {

    }

    public MapPolygon(GameVertex origin, float size, DTerrain terrain) : this(createSliced(origin, size), terrain)
    {

    }

    public override void addToGame()
    {
        base.addToGame();
        // The material is set after the base call because the renderer only exists once
        // GameMesh.addToGame has run.
        this.renderer.material = this.terrain.getMaterial();
    }

    public DTerrain getTerrain()
    {
        return this.terrain;
    }

    public void triangulate(Set<TerrainVertex> terrainVertices, Set<TerrainSegment> terrainSegments, Set<TerrainTriangle> terrainTriangles)
    {
        Triangulation.triangulateForTerrain(this, terrainVertices, terrainSegments, terrainTriangles);
    }

    private static SlicedPolygon createSliced(GameVertex origin, float size)
    {
        ContourBuilder contourBuilder = new ContourBuilder();

        // Corners go lower-left, upper-left, upper-right, lower-right; origin (0, 0) with size 2
        // gives (-1, -1), (-1, 1), (1, 1), (1, -1).
        contourBuilder.addVertex(new GameVertex(origin.x() - size / 2f, origin.y() - size / 2f));
        contourBuilder.addVertex(new GameVertex(origin.x() - size / 2f, origin.y() + size / 2f));
        contourBuilder.addVertex(new GameVertex(origin.x() + size / 2f, origin.y() + size / 2f));
        contourBuilder.addVertex(new GameVertex(origin.x() + size / 2f, origin.y() - size / 2f));
 
        return new SlicedPolygon(contourBuilder.build());
    }

}
