/*
 * Waypoint kept at a set horizontal distance from a target unit, on the side facing the unit, and
 * raised by a set altitude. isTooFar compares the live point with the one recorded at creation or
 * on resetInfo, and the waypoint stays valid while both units are still found by ID.
 */
using UnityEngine;

public class TargetWaypoint : Waypoint
{
    private Vertex oldPosition;
    private DeployedUnit unit;
    private DeployedUnit target;
    private float distance;
    private float altitude;

    public TargetWaypoint(DeployedUnit unit, DeployedUnit target, float distance, float altitude)
    {
        this.unit = unit;
        this.target = target;
        this.distance = distance;
        this.altitude = altitude;
        oldPosition = getVertex();
    }

    public override Vertex getVertex()
    {
        // Example: unit at (10, 0, 5), target at (0, 0, 0), distance 3, altitude 2 give the
        // flattened direction (1, 0, 0) and the result (3, 0, 2).
        var v = (unit.getPosition() - target.getPosition());
        var n = new Vector(v.x(), v.y(), 0).normalized();
        return target.getPosition() + n * distance + new Vector(0, 0, 1) * altitude;
    }

    public DeployedUnit getUnit()
    {
        return unit;
    }

    public DeployedUnit getTarget()
    {
        return target;
    }

    public float getDistance()
    {
        return distance;
    }

    public float getAltitude()
    {
        return altitude;
    }

    public override bool isTooFar()
    {
        return oldPosition.distance(getVertex()) > Constants.MIN_DISTANCE_WAYPOINTS_UPDATE;
    }

    public override bool isValid()
    {
        return GameController.fromID(unit.getID()) != null && GameController.fromID(target.getID()) != null;
    }

    public override void resetInfo()
    {
        oldPosition = getVertex();
    }
}
