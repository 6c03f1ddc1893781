/*
 * Exercises game rules without starting the game. The tests cover a buffer written and read back,
 * terrain passability per movement constraint, polygon difference, shared edges between adjacent
 * map squares and the angle between vectors. Two helpers support them: one builds axis-aligned
 * squares through a contour builder, and one finds triangle centroids to tell which polygon a
 * triangle lies in.
 */
using System.Collections.Generic;
using Xunit;

public class RulesTests
{
    [Fact]
    public void BufferReadsBackWhatItWrote()
    {
        // The packet code given to the constructor comes back as the first int, ahead of every
        // value written afterwards.
        Buffer buffer = new Buffer(PacketCode.changePathAndPos);
        buffer.writeInt(42);
        buffer.writeFloat(2.5f);
        buffer.writeString("Luyang");
        buffer.writeVertex(new Vertex(5e5, -8e5, 10));
        Path path = new Path();
        path.addWaypoint(new StaticWaypoint(new Vertex(1000, -2000, 0)));
        path.addWaypoint(new StaticWaypoint(new Vertex(3000, -4000, 0)));
        buffer.writePath(path);
        // A null path is written too, and reading it must give null again, as checked at the end.
        buffer.writePath(null);

        Buffer read = new Buffer(buffer.getArray());
        Assert.Equal(PacketCode.changePathAndPos, (PacketCode)read.readInt());
        Assert.Equal(42, read.readInt());
        Assert.Equal(2.5f, read.readFloat());
        Assert.Equal("Luyang", read.readString());
        Vertex vertex = read.readVertex();
        // The coordinates are gathered into float arrays so that one assertion compares all three.
        Assert.Equal(new float[] { 5e5f, -8e5f, 10 }, new float[] { vertex.x(), vertex.y(), vertex.z() });
        List<Waypoint> waypoints = read.readPath().toList();
        Assert.Equal(2, waypoints.Count);
        // Checking the second waypoint's coordinates shows that the path keeps its order.
        Assert.Equal(3000, waypoints[1].getVertex().x());
        Assert.Equal(-4000, waypoints[1].getVertex().y());
        Assert.Null(read.readPath());
    }

    [Fact]
    public void PathConstraintsKeepShipsAtSeaAndLandUnitsAshore()
    {
        // The two terrains differ by the sign of their height, -100 for water and 100 for land.
        DTerrain water = new DTerrain(-100, "#3b498b", null);
        DTerrain land = new DTerrain(100, "#2db78b", null);
        Assert.True(new PathConstraints(Constraint.Sea).canGoThrough(water));
        Assert.False(new PathConstraints(Constraint.Sea).canGoThrough(land));
        Assert.True(new PathConstraints(Constraint.None).canGoThrough(water));
        Assert.True(new PathConstraints(Constraint.Land).canGoThrough(land));
        Assert.False(new PathConstraints(Constraint.Land).canGoThrough(water));
        Assert.True(new PathConstraints(Constraint.Air).canGoThrough(land));
        Assert.True(new PathConstraints(Constraint.Sub).canGoThrough(water));
        // Sub passes water yet is not a surface constraint.
        Assert.False(new PathConstraints(Constraint.Sub).isSurface());
    }

    [Fact]
    public void DifferenceLeavesAHole()
    {
        // A 100-wide square at the origin spans -50 to 50, and removing a 40-wide one cuts a hole
        // from -20 to 20. So (0,0) falls in the hole, (35,0) in the ring and (60,0) outside.
        SlicedPolygon outer = square(0, 0, 100);
        SlicedPolygon ring = outer.difference(square(0, 0, 40));
        Assert.False(ring.isPointInside(new GameVertex(0, 0)));
        Assert.True(ring.isPointInside(new GameVertex(35, 0)));
        Assert.False(ring.isPointInside(new GameVertex(60, 0)));
    }

    [Fact]
    public void NeighbouringSquaresShareTheirEdge()
    {
        DTerrain water = new DTerrain(-100, "#3b498b", null);
        // Both polygons triangulate into the same three sets, so triangles along their common edge
        // can become neighbours.
        Set<TerrainVertex> vertices = new Set<TerrainVertex>();
        Set<TerrainSegment> segments = new Set<TerrainSegment>();
        Set<TerrainTriangle> triangles = new Set<TerrainTriangle>();
        MapPolygon left = new MapPolygon(new GameVertex(5, 5), 10, water);
        MapPolygon right = new MapPolygon(new GameVertex(15, 5), 10, water);
        left.triangulate(vertices, segments, triangles);
        right.triangulate(vertices, segments, triangles);

        int across = 0;
        foreach (TerrainTriangle t in triangles)
        {
            foreach (TerrainTriangle n in t.getNeighborgs())
            {
                // Counts neighbour links whose centroids fall on different sides of the left
                // square. One such pair, seen from both of its triangles, gives 2.
                if (left.isPointInside(center(t)) != left.isPointInside(center(n))) across++;
            }
        }
        Assert.Equal(2, across);
    }

    [Fact]
    public void AngleBetweenOppositeDirectionsIsHalfATurn()
    {
        // Abs ignores the sign of the angle, and the comparison holds to 5 decimal places.
        Assert.Equal(System.Math.PI, System.Math.Abs(new Vector(3, 3, 0).angle(new Vector(-3, -3, 0))), 5);
    }

    private static GameVertex center(TerrainTriangle t)
    {
        // The mean of the three corners lies inside the triangle, so it places the whole triangle
        // on one side of a polygon edge.
        return new GameVertex((t[0].x() + t[1].x() + t[2].x()) / 3, (t[0].y() + t[1].y() + t[2].y()) / 3);
    }

    private static SlicedPolygon square(float x, float y, float size)
    {
        ContourBuilder builder = new ContourBuilder();
        builder.addVertex(new GameVertex(x - size / 2, y - size / 2));
        builder.addVertex(new GameVertex(x - size / 2, y + size / 2));
        builder.addVertex(new GameVertex(x + size / 2, y + size / 2));
        builder.addVertex(new GameVertex(x + size / 2, y - size / 2));
        return new SlicedPolygon(builder.build());
    }
}
