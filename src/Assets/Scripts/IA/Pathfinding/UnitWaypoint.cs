/*
 * Waypoint that tracks a unit's live position. It snapshots that position at creation and on
 * resetInfo, reports isTooFar once the unit has moved beyond MIN_DISTANCE_WAYPOINTS_UPDATE from
 * the snapshot, and stays valid while the unit is found by ID.
 */
using UnityEngine;

public class UnitWaypoint : Waypoint
{
    private Vertex oldPosition;
    private DeployedUnit target;

    public UnitWaypoint(DeployedUnit target)
    {
        oldPosition = target.getPosition();
        this.target = target;
    }
    public override Vertex getVertex()
    {
        return target.getPosition();
    }

    public override bool isTooFar()
    {
        return oldPosition.distance(getVertex()) > Constants.MIN_DISTANCE_WAYPOINTS_UPDATE;
    }

    public override bool isValid()
    {
        return GameController.fromID(target.getID()) != null;
    }

    public override void resetInfo()
    {
        oldPosition = target.getPosition();
    }

    public DeployedUnit getTarget()
    {
        return target;
    }
}
