/*
 * Holds a unit's route as an ordered linked list of waypoints that callers read and remove from
 * the front. The list-and-unit constructor turns the vertex chain produced by PathFinding.findPath
 * into waypoints in meters. It also adds a point wherever a leg crosses the outline of a map
 * polygon the unit can traverse, each point carrying that terrain's altitude. Callers then prepend
 * or append waypoints, pop the first one with removeFirstWaypoint, and poll isOutdated and isValid
 * to decide when the route must be rebuilt.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using System.Linq;
using System;

public class Path
{
    private LinkedList<Waypoint> path;
    /// <summary>
    /// Null until the first addEndWaypoint call, which uses the null to decide whether to replace
    /// the route's last waypoint.
    /// </summary>
    private List<Waypoint> endWaypoints;

	public Path()
    {
        path = new LinkedList<Waypoint>();
    }

    public Path(Vertex v)
    {
        path = new LinkedList<Waypoint>();
        path.AddLast(new StaticWaypoint(v));
    }

    public Path(List<GameVertex> vertices, DeployedUnit unit)
    {
        path = new LinkedList<Waypoint>();
        // getFinalPoints drops the first vertex, so the route begins at the first point after the
        // start; cruise altitude is added on top of each point's terrain altitude.
        var finalPoints = getFinalPoints(vertices, unit);

        foreach (var v in finalPoints)
        {
            path.AddLast(new StaticWaypoint(Converter.gameCooToMeters(v._1, v._2 + unit.getCruiseAltitude())));
        }
    }

    private List<Tuple<GameVertex, float>> getFinalPoints(List<GameVertex> vertices, DeployedUnit unit)
    {
        var mixedList = new List<Tuple<GameVertex, float>>();

        for (int i = 0; i < vertices.Count; i++)
        {
            mixedList.Add(new Tuple<GameVertex, float>(vertices[i], GameController.altitudeAt(vertices[i], unit.getClass().getPathConstraints())));
            if (i < vertices.Count - 1)
            {
                Segment seg = new Segment(vertices[i], vertices[i + 1]);
                mixedList.AddRange(getIntermediaryPoints(seg, unit));
            }
        }

        // Drops the start of the vertex chain; an empty vertices list makes this throw.
        mixedList.RemoveAt(0);

        return mixedList;
    }

    /// <summary>
    /// Finds where seg crosses the sliced outline of every map polygon the unit may traverse,
    /// returning those points ordered by distance from seg's first point. The altitude is the
    /// terrain altitude, raised to at least 0 for any constraint other than Sub.
    /// </summary>
    private List<Tuple<GameVertex, float>> getIntermediaryPoints(Segment seg, DeployedUnit unit)
    {
        var constraints = unit.getClass().getPathConstraints();
        Set<Tuple<GameVertex, float>> pointSet = new Set<Tuple<GameVertex, float>>();
        Set<GameVertex> intersections;
        foreach (var polygon in GameController.getMap())
        {
            if (constraints.canGoThrough(polygon.getTerrain()))
            {
                intersections = polygon.getSlicedPolygon().getIntersectionPoints(seg);
                foreach (GameVertex v in intersections)
                {
                    pointSet.add(new Tuple<GameVertex, float>(v, constraints.isSurface() ? Mathf.Max(polygon.getTerrain().getAltitude(), 0) : polygon.getTerrain().getAltitude()));
                }
            }
        }

        List<Tuple<GameVertex, float>> pointList = new List<Tuple<GameVertex, float>>();
        // Repeatedly takes the point nearest seg's start and removes it with every point within
        // DISTANCE_REMOVE_DUPLICATE_VERTEX of it. It emits the highest-altitude point of that
        // cluster, so the output runs along the segment and near-duplicates from adjacent polygons
        // collapse into one.
        while (pointSet.count() > 0)
        {
            var destroyList = new Set<Tuple<GameVertex, float>>();
            var distMin = float.MaxValue;
            Tuple<GameVertex, float> toRetain = null;
            foreach (var vert in pointSet)
            {
                if (vert._1.distance(seg.getFirstPoint()) < distMin)
                {
                    distMin = vert._1.distance(seg.getFirstPoint());
                    toRetain = vert;
                }
            }

            var closest = toRetain._1;
            foreach (var vert in pointSet)
            {
                if (vert._1.distance(closest) < Constants.DISTANCE_REMOVE_DUPLICATE_VERTEX)
                {
                    destroyList.add(vert);
                    if (toRetain._2 < vert._2) toRetain = vert;
                }
            }

            foreach (var vert in destroyList)
            {
                pointSet.remove(vert);
            }
            pointList.Add(new Tuple<GameVertex, float>(toRetain._1, toRetain._2));
        }

        return pointList;
    }

    /// <summary>
    /// Reverses the caller's list in place, then pushes each item to the front, so the items end up
    /// ahead of the route in their original order: [a, b] pushes b then a, giving a, b, and then
    /// the old route.
    /// </summary>
    public void addStartWaypoints(List<Waypoint> waypoints)
    {
        waypoints.Reverse();
        foreach (var w in waypoints)
        {
            path.AddFirst(w);
        }
    }

    /// <summary>
    /// The first call replaces the route's current last waypoint and later calls append after it;
    /// every added waypoint is also recorded in endWaypoints. The first call throws if the route is
    /// empty.
    /// </summary>
    public void addEndWaypoint(Waypoint waypoint)
    {
        if (endWaypoints == null)
        {
            path.RemoveLast();
            path.AddLast(waypoint);
            endWaypoints = new List<Waypoint>();
            endWaypoints.Add(waypoint);
        }
        else
        {
            path.AddLast(waypoint);
            endWaypoints.Add(waypoint);
        }
    }

    public void addEndWaypoints(List<Waypoint> waypoints)
    {
        foreach (var w in waypoints)
        {
            addEndWaypoint(w);
        }
    }

    public void addWaypoint(Waypoint waypoint)
    {
        path.AddLast(waypoint);
    }

    /// <summary>
    /// Throws on an empty route because First is null; check size first.
    /// </summary>
    public Waypoint getNextWaypoint()
    {
        return path.First.Value;
    }

    /// <summary>
    /// Also throws on an empty route.
    /// </summary>
    public Vertex getDestination()
    {
        return path.Last.Value.getVertex();
    }

    public void removeFirstWaypoint()
    {
        path.RemoveFirst();
    }

    public int size()
    {
        return path.Count;
    }

    public List<Waypoint> getEndWaypoints()
    {
        return endWaypoints;
    }

    /// <summary>
    /// Appends the other route's waypoint objects themselves, leaves other unchanged, and returns
    /// this for chaining.
    /// </summary>
    public Path addPath(Path other)
    {
        foreach (var wp in other.path)
        {
            addWaypoint(wp);
        }
        return this;
    }

    public bool isOutdated()
    {
        foreach (var waypoint in path)
        {
            if (waypoint.isTooFar())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// An empty route counts as valid and, in isOutdated, as not outdated.
    /// </summary>
    public bool isValid()
    {
        foreach (var waypoint in path)
        {
            if (!waypoint.isValid())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Draws a red line between each consecutive pair of waypoints, kept on screen for 2 seconds.
    /// </summary>
    public void debugDisplay()
    {
        Waypoint previous = null;
        bool isFirst = true;
        foreach (var waypoint in path)
        {
            if (!isFirst)
            {
                Debug.DrawLine(previous.getVertex().getVector(), waypoint.getVertex().getVector(), Color.red, 2);
            }
            isFirst = false;
            previous = waypoint;
        }
    }

    /// <summary>
    /// Returns a new list, so changing it leaves the route intact; the waypoint objects are shared.
    /// </summary>
    public List<Waypoint> toList()
    {
        var list = new List<Waypoint>();
        foreach (var waypoint in path)
        {
            list.Add(waypoint);
        }
        return list;
    }
}
