/*
 * Computes a unit's route over the terrain triangulation and hands it to Path as game-coordinate
 * vertices. findPath finds the triangles holding the start and end points, then runs a best-first
 * search across the neighbouring triangles that the unit's constraints allow. findBasicPath walks
 * the resulting previous links back into a chain of edge-crossing points. ecremage straightens
 * that chain inside the corridor of crossed edges, and removeZigZags drops further corners where
 * no impassable map polygon blocks the shortcut. The search stores its state on the shared
 * TerrainTriangle objects, so each call resets it first and calls must not interleave.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public abstract class PathFinding
{
    protected PathFinding()
    {
    }

    /// PathFinding
    public static Path findPath(DeployedUnit unit, Vertex endMeterVertex, bool shift = false)
    {
        // With shift set, planning begins at the unit's current destination instead of its
        // position.
        var startVertex = Converter.metersToGameCoo(shift ? unit.getDestination() : unit.getPosition());
        var endVertex = Converter.metersToGameCoo(endMeterVertex);

        Segment straightLine = new Segment(startVertex, endVertex);
        PathConstraints constraints = unit.getClass().getPathConstraints();

        TerrainTriangle start = null;
        TerrainTriangle end = null;
        var triangles = GameController.getTerrainTriangles();

        // Init pathfinding
        foreach (TerrainTriangle terrainTriangle in triangles)
        {
            // Clears the per-triangle fields left by any earlier search. If several triangles
            // contain a point, the last match in the list wins.
            terrainTriangle.previous = null;
            terrainTriangle.weight = double.MaxValue;
            terrainTriangle.processed = false;
            if (terrainTriangle.isPointInside(startVertex))
                start = terrainTriangle;
            if (terrainTriangle.isPointInside(endVertex))
                end = terrainTriangle;
        }

        // Returns null when either point lies outside every triangle.
        if (start == null)
        {
            Debug.LogWarning("Start point not in a triangle");
            return null;
        }
        else if (end == null)
        {
            Debug.LogWarning("End point not in a triangle");
            return null;
        }
        else
        {
            // The open list is kept sorted by ascending weight by inserting each entry before the
            // first strictly heavier one, so equal weights keep their arrival order. The start
            // triangle is seeded without a constraint check; only neighbours are tested.
            LinkedList<TerrainTriangle> queue = new LinkedList<TerrainTriangle>();
            queue.AddFirst(start);
            bool found = false;
            while (queue.Count != 0 && !found)
            {
                TerrainTriangle u = queue.First.Value;
                queue.RemoveFirst();
                if (u.processed)
                {
                    continue;
                }
                u.processed = true;
                if (u == end)
                {
                    found = true;
                }
                else
                {
                    List<TerrainTriangle> adj = u.getNeighborgs();
                    for (int i = 0; i < adj.Count; i++)
                    {
                        TerrainTriangle v = adj[i];
                        if (!v.processed && constraints.canGoThrough(v))
                        {
                            // The weight depends only on v, as its distance to the end point, and
                            // not on the route taken, so this is a greedy best-first search. v
                            // gets its weight and previous from the first expanded neighbour that
                            // reaches it, and later relaxations never pass the strict comparison.
                            double alt = getTriangleWeight(straightLine, v);
                            if (v.weight > alt)
                            {
                                v.weight = alt;
                                v.previous = u;
                                // Walks the sorted queue to the first node heavier than alt and
                                // inserts there, or at the back if none is heavier. Example:
                                // weights [2, 5] and alt 3 give [2, 3, 5].
                                if (queue.Count > 0)
                                {
                                    bool stop = false;
                                    LinkedListNode<TerrainTriangle> current = queue.First;
                                    do
                                    {
                                        if (current.Value.weight > alt)
                                        {
                                            queue.AddBefore(current, v);
                                            stop = true;
                                        }
                                        current = current.Next;
                                        if (current == null) break;
                                    } while (!stop);
                                    if (!stop)
                                    {
                                        queue.AddLast(v);
                                    }
                                }
                                else
                                {
                                    queue.AddFirst(v);
                                }
                            }
                        }
                    }
                }
            }

            // The queue ran dry before end was expanded, so the end triangle is unreachable under
            // these constraints.
            if (!found)
            {
                Debug.LogWarning("Path Not found");
                return null;
            }
            else
            {
                // Reconstitution du chemin
                List<Segment> sharedEdges;
                // The vertex chain runs from start to end; sharedEdges comes back in end-to-start
                // order and ecremage reverses it.
                var path = findBasicPath(startVertex, endVertex, start, end, out sharedEdges);

                // Simplifications
                return new Path(removeZigZags(unit.getClass().getPathConstraints(), ecremage(path, sharedEdges)), unit);
            }

        }

    }

    /// <summary>
    /// Distance from the triangle to the target point; only the second point of straightLine is
    /// used.
    /// </summary>
    private static double getTriangleWeight(Segment straightLine, TerrainTriangle t)
    {
        return t.minDistanceTo(straightLine.getSecondPoint());
    }

    /// <summary>
    /// Path visibility algo
    /// </summary>
    private static List<GameVertex> findBasicPath(GameVertex start, GameVertex end, TerrainTriangle startTriangle, TerrainTriangle endTriangle, out List<Segment> sharedEdges)
    {
        Segment straightLine = new Segment(start, end);
        List<GameVertex> path = new List<GameVertex>();
        sharedEdges = new List<Segment>();
        // Follows previous links from the end triangle back to the start triangle, whose previous
        // stays null, inserting at the front so the list reads start, crossing points, end.
        TerrainTriangle u = endTriangle;
        path.Add(end);
        GameVertex last = end;
        do
        {
            TerrainTriangle previous = u.previous;
            if (previous != null)
            {
                var seg = previous.edgeShared(u);
                GameVertex toAdd;
                // Triangles that touch only at a corner route through that shared vertex, and a
                // zero-length segment there keeps sharedEdges at one entry per crossing point.
                if (seg == null)
                {
                    previous.vertexShared(u, out toAdd);
                    sharedEdges.Add(new Segment(toAdd, toAdd));
                }
                else
                {
                    // If the straight start-to-end line crosses the shared edge, the crossing
                    // point is used; otherwise the point of the edge nearest the previously added
                    // point is used.
                    GameVertex intersection = seg.closestPointTo(straightLine);
                    if (seg.intersect(straightLine))
                    {
                        toAdd = intersection;
                    }
                    else
                    {
                        toAdd = seg.closestPointTo(last);
                    }
                    sharedEdges.Add(seg);
                }

                path.Insert(0, toAdd);
                last = toAdd;
            }
            else
            {
                path.Insert(0, start);
            }

            u = previous;
        } while (u != null);

        return path;
    }

    /// <summary>
    /// Funnel Algorithm
    /// </summary>
    private static List<GameVertex> ecremage(List<GameVertex> list, List<Segment> sharedEdges)
    {
        List<GameVertex> newList = new List<GameVertex>();
        // Reversed in place into start-to-end order, so sharedEdges[k] is the edge crossed at
        // list[k + 1]; the caller's list is changed.
        sharedEdges.Reverse();

        List<GameVertex> oldList = list;
        List<bool> isRemoved = new List<bool>();
        List<Tuple<int, double>> toSimplify = new List<Tuple<int, double>>();

        isRemoved.Add(false);
        toSimplify.Add(new Tuple<int, double>(0, 0));
        // Each interior vertex gets the angle in radians between the directions to its two
        // neighbours: π on a straight line, near 0 at a hairpin. Endpoints get 0. Clamp keeps
        // rounding from pushing the dot product outside the domain of acos.
        for (int i = 1; i < oldList.Count - 1; i++)
        {
            isRemoved.Add(false);
            toSimplify.Add(new Tuple<int, double>(i, Math.Acos(Math.Clamp(Segment.dot((oldList[i - 1] - oldList[i]).getValue().normalized, (oldList[i + 1] - oldList[i]).getValue().normalized), -1f, 1f))));
        }

        isRemoved.Add(false);
        toSimplify.Add(new Tuple<int, double>(oldList.Count - 1, 0));

        // Straightest corners are tried first.
        toSimplify = toSimplify.OrderByDescending(t => t._2).ToList();
        bool end = false;
        // Each pass removes at most one vertex, then restarts from the straightest remaining
        // candidate, and the loop ends after a pass that removes none. Endpoints stay in the
        // candidate list but fail the index test.
        while (!end)
        {
            end = true;
            for (int i = 0; i < toSimplify.Count; i++)
            {
                int index = toSimplify[i]._1;

                if (index > 0 && index < oldList.Count - 1)
                {
                    // Finds the nearest surviving neighbour on each side; index 0 and the last
                    // index are never removed, so both searches always find one.
                    int lowerIndex = index - 1;
                    for (int j = index - 1; j >= 0; j--)
                    {
                        if (!isRemoved[j])
                        {
                            lowerIndex = j;
                            break;
                        }
                    }
                    int higherIndex = index + 1;
                    for (int j = index + 1; j < oldList.Count; j++)
                    {
                        if (!isRemoved[j])
                        {
                            higherIndex = j;
                            break;
                        }
                    }

                    Segment check = new Segment(oldList[lowerIndex], oldList[higherIndex]);
                    bool shouldRemove = true;
                    // The shortcut is kept only if it crosses every shared edge between the two
                    // neighbours, which holds it inside the chain of triangles the search crossed.
                    // Example: neighbours 1 and 5 test sharedEdges[1] to [3], the edges at list[2]
                    // to list[4].
                    for (int j = lowerIndex + 1; j < higherIndex; j++)
                    {
                        if (!sharedEdges[j - 1].intersect(check))
                        {
                            shouldRemove = false;
                        }
                    }

                    if (shouldRemove)
                    {
                        isRemoved[index] = true;
                        toSimplify.RemoveAt(i);
                        end = false;
                        break;
                    }
                }
            }
        }

        for (int i = 0; i < oldList.Count; i++)
        {
            if (!isRemoved[i])
            {
                newList.Add(oldList[i]);
            }
        }
        

        return newList;
    }

    /// <summary>
    /// Greedy second pass against the map polygons: a middle point is dropped when the segment
    /// joining its neighbours meets no polygon the unit cannot cross, and the same index is then
    /// retried with its new neighbour. A blocked point moves the index on. The passed list is
    /// modified and returned, and lists under 3 points come back unchanged.
    /// </summary>
    private static List<GameVertex> removeZigZags(PathConstraints constraints, List<GameVertex> list)
    {
        if (list.Count < 3) return list;

        int index = 1;
        do
        {
            Segment check = new Segment(list[index - 1], list[index + 1]);
            bool blocked = false;
            foreach (var polygon in GameController.getMap())
            {
                if (!constraints.canGoThrough(polygon.getTerrain()) &&
                    polygon.getSlicedPolygon().intersect(check))
                {
                    blocked = true;
                    break;
                }
            }

            if (!blocked)
            {
                list.RemoveAt(index);
            }
            else
            {
                index++;
            }
        } while (index < list.Count - 1);

        return list;
    }
}
