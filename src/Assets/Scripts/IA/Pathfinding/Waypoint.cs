/*
 * Base for route points whose position may move or become invalid over time.
 */
using UnityEngine;

public abstract class Waypoint
{
    protected Waypoint()
    {

    }

    public abstract Vertex getVertex();
    public abstract bool isTooFar();
    public abstract bool isValid();

    public abstract void resetInfo();
}
