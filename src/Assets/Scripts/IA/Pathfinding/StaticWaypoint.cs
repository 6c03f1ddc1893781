/*
 * Waypoint at a fixed vertex: it never drifts, is always valid, and resetInfo has nothing to
 * refresh.
 */
using UnityEngine;

public class StaticWaypoint : Waypoint
{
    private Vertex vertex;

    public StaticWaypoint(Vertex vertex)
    {
        this.vertex = vertex;
    }

    public override Vertex getVertex()
    {
        return vertex;
    }

    public override bool isTooFar()
    {
        return false;
    }

    public override bool isValid()
    {
        return true;
    }

    public override void resetInfo()
    {

    }
}
