/*
 * Decides which terrain a unit class may cross by the sign of the terrain's altitude: Air crosses
 * anything, None and Sub cross only altitude below 0, and Land crosses only altitude 0 or above.
 */
using UnityEngine;

public class PathConstraints
{
    private Constraint constraint;

    public PathConstraints(Constraint constraint)
    {
        this.constraint = constraint;
    }

    public bool canGoThrough(TerrainTriangle triangle)
    {
        return canGoThrough(triangle.getTerrain());
    }

    public bool canGoThrough(DTerrain terrain)
    {
        if (constraint == Constraint.Air) return true;
       
        if (terrain.getAltitude() < 0 )
            if( constraint == Constraint.None ||( constraint == Constraint.Sub))
            {
                return true;
            }

		if (terrain.getAltitude() >= 0 && constraint == Constraint.Land) {
			return true;
		}

		return false;
    }
    
	/// <summary>
	/// Only Sub is not bound to the surface.
	/// </summary>
	public bool isSurface()
	{
		return constraint != Constraint.Sub;
	}
}
