using System.Collections.Generic;
using TriangleNet;
using TriangleNet.Geometry;
using TriangleNet.Meshing;
using UnityEngine;

//Sert à trianguler un polygon (une feuille)

public abstract class Triangulation
{

    //Trianguler pour l'affichage
    public static void triangulateForDisplay(GamePolygon polygon, float z, out List<int> outIndices, out List<Vector3> outVertices)
    {
        // Sets drop duplicate triangles and merge equal vertices coming from adjacent pieces.
        Set<Triangle> triangles = new Set<Triangle>();
        Set<GameVertex> betterVertices = new Set<GameVertex>();
        QualityOptions options = new QualityOptions();
        foreach (CheesePolygon p in polygon.getSlicedPolygon().getDisjointCheesePolygons())
        {
            IMesh mesh = p.toNetPoly().Triangulate(options);
            foreach (ITriangle tr in mesh.Triangles)
            {
                // Vertices are read in the order 2,1,0, reversing Triangle.NET's winding. Changing
                // it flips which side of the mesh faces up, in both methods.
                GameVertex A = new GameVertex(Converter.netVertexToVector(tr.GetVertex(2))); //Vertex A du triangle
                GameVertex B = new GameVertex(Converter.netVertexToVector(tr.GetVertex(1))); //Vertex B du triangle
                GameVertex C = new GameVertex(Converter.netVertexToVector(tr.GetVertex(0))); //Vertex C du triangle
                // getUnique returns the already stored equal vertex, so shared corners end up with
                // a single index.
                A = betterVertices.getUnique(A);
                B = betterVertices.getUnique(B);
                C = betterVertices.getUnique(C);
                triangles.add(new Triangle(A, B, C)); //Ajoute le nouveau triangle
            }
        }
        outIndices = new List<int>();
        List<GameVertex> fromSet = betterVertices.toList();
        // outVertices follows fromSet's order, so the indices below point at matching entries.
        // Every vertex is placed at height z.
        outVertices = fromSet.ConvertAll(x => x.getVector(z));
        foreach (Triangle t in triangles)
        {
            outIndices.Add(fromSet.IndexOf(t[0])); //A
            outIndices.Add(fromSet.IndexOf(t[1])); //B
            outIndices.Add(fromSet.IndexOf(t[2])); //C
        }
    }

    //Trianguler pour le relief
    public static void triangulateForTerrain(MapPolygon polygon, Set<TerrainVertex> terrainVertices, Set<TerrainSegment> terrainSegments, Set<TerrainTriangle> terrainTriangles)
    {
        QualityOptions options = new QualityOptions();
        // The terrain mesh is refined, unlike the display mesh, which uses default options. No
        // triangle exceeds an area of 4,000,000 (e.g. a 2000 by 2000 square) and no angle is under
        // 34 degrees.
        options.MaximumArea = 4000000;
        options.MinimumAngle = 34;
        foreach (CheesePolygon cp in polygon.getSlicedPolygon().getDisjointCheesePolygons())
        {
            IMesh mesh = cp.toNetPoly().Triangulate(options);
            foreach (TriangleNet.Topology.Triangle tr in mesh.Triangles)
            {
                TerrainVertex A = new TerrainVertex(Converter.netVertexToVector(tr.GetVertex(2))); //Sommet en haut à gauche du triangle
                TerrainVertex B = new TerrainVertex(Converter.netVertexToVector(tr.GetVertex(1))); //Sommet en haut à droite du triangle
                TerrainVertex C = new TerrainVertex(Converter.netVertexToVector(tr.GetVertex(0))); //Sommet en bas au centre du triangle
                A = terrainVertices.getUnique(A);
                B = terrainVertices.getUnique(B);
                C = terrainVertices.getUnique(C);
                TerrainSegment AB = new TerrainSegment(A, B); //Segment entre la première et deuxième vertex
                TerrainSegment BC = new TerrainSegment(B, C); //Segment entre la deuxième et troisième vertex
                TerrainSegment CA = new TerrainSegment(C, A); //Segment entre la troisième et première vertex
                AB = terrainSegments.getUnique(AB);
                BC = terrainSegments.getUnique(BC);
                CA = terrainSegments.getUnique(CA);
                TerrainTriangle triangle = new TerrainTriangle(A, B, C, polygon.getTerrain()); //Nouveau triangle
                // Links go both ways: vertex to segment, triangle to segment and segment to
                // triangle. A shared segment collects a link from each adjacent triangle.
                A.link(AB);
                A.link(CA);
                B.link(AB);
                B.link(BC);
                C.link(BC);
                C.link(CA);
                triangle.link(AB);
                triangle.link(BC);
                triangle.link(CA);
                AB.link(triangle);
                BC.link(triangle);
                CA.link(triangle);
                terrainTriangles.add(triangle); //Ajoute le triangle
            }
        }
    }

}
