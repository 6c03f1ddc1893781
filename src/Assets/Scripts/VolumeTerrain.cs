/*
 * Samples terrain altitude over the map bounds into a GRIDE_SIZE by GRIDE_SIZE grid and builds a
 * mesh from it. The mesh is not rendered and is used only for its MeshCollider. Vertices sit at z
 * = -altitude.
 */
using UnityEngine;
using System.Collections.Generic;

public class VolumeTerrain
{

    private MeshFilter filter;

    public VolumeTerrain()
    {
        GameObject go = new GameObject();
        MeshRenderer rend = go.AddComponent(typeof(MeshRenderer)) as MeshRenderer;
        rend.enabled = false;
        filter = go.AddComponent(typeof(MeshFilter)) as MeshFilter;

        List<Vector3> vertices = new List<Vector3>();
        List<int> indices = new List<int>();

        // Vertex (x, y) is stored at index x*GRIDE_SIZE + y. The step is span/GRIDE_SIZE, so with
        // minX 0, maxX 100 and a size of 4, the columns fall at 0, 25, 50 and 75.
        for (int x = 0; x < Constants.GRIDE_SIZE; x++)
        {
            for (int y = 0; y < Constants.GRIDE_SIZE; y++)
            {
                float xCoord = GameController.minX + x * (GameController.maxX - GameController.minX) / Constants.GRIDE_SIZE;
                float yCoord = GameController.minY + y * (GameController.maxY - GameController.minY) / Constants.GRIDE_SIZE;
                float alt = GameController.altitudeAt(new GameVertex(xCoord, yCoord));
                vertices.Add(new Vector3(xCoord, yCoord, - alt));
            }
        }

        // Each grid cell adds two triangles of three indices. A size of 4 gives 9 cells and 54
        // indices.
        for (int x = 0; x < Constants.GRIDE_SIZE - 1; x++)
        {
            for (int y = 0; y < Constants.GRIDE_SIZE - 1; y++)
            {
                indices.Add(x * Constants.GRIDE_SIZE + y);
                indices.Add(x * Constants.GRIDE_SIZE + y + 1);
                indices.Add((x + 1) * Constants.GRIDE_SIZE + y);
                indices.Add((x + 1) * Constants.GRIDE_SIZE + y + 1);
                indices.Add((x + 1) * Constants.GRIDE_SIZE + y);
                indices.Add(x * Constants.GRIDE_SIZE + y + 1);
            }
        }

        Mesh mesh = new Mesh();
        mesh.vertices = vertices.ToArray();
        mesh.triangles = indices.ToArray();
        // Normals are recalculated because the mesh is built from raw vertices and indices.
        mesh.RecalculateNormals();

        filter.mesh = mesh;

        MeshCollider coll = go.AddComponent<MeshCollider>();
        coll.sharedMesh = mesh;

        go.layer = 2; //Ignore Raycast
    }

}
