using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On the server, destroying or disabling this module drops every missile it manages.
/// </summary>
public class MissileControlModuleData : AngularModuleData
{
	Set<int> currentlyManaged; // DeployedUnit ids that are being currently controlled

	/**
	 * Parent in this case is the id of the deployed unit the weapon is installed in
	 */
	public MissileControlModuleData (int parent, Module template, float angleOffset, Vector position) : base (parent, template, angleOffset, position)
	{
		currentlyManaged = new Set<int>();
	}

	// Returns the number of slots available to control missiles
	public int getRemainingSlots()
	{
		// Example: 4 slots with 3 ids managed leaves 1. addControlledMissile does not check this
		// count, so callers must.
		return ((MissileControlModule)template).getSlots() - currentlyManaged.count();
	}

	public bool canBeSafelyTurnedOff()
	{
		// Disabling on the server crashes every managed missile, see setDisabled.
		return currentlyManaged.count() == 0;
	}

	public void addControlledMissile(Unit missile)
	{
		currentlyManaged.add(missile.getID());
	}

	public void removeControlledMissile(int missileID)
	{
		// If missileID is not in the set, remove is called with -1.
		int toRemove = -1;

		// Find the instance of the object with the same hashcode
		foreach (int otherMissileID in currentlyManaged)
		{
			if (otherMissileID == missileID)
			{
				toRemove = otherMissileID;
			}
		}
		
		currentlyManaged.remove(toRemove);
	}

	override
	public void checkDestroyedUnits(List<DeployedUnit> destroyedUnits)
	{
		// We don't want the whole thing to be removed from our list when a single unit is destroyed
		foreach (DeployedUnit destroyed in destroyedUnits)
		{
			// This unit lost it's controller, and thus all of it's missiles are uncontrolled
			if (currentlyManaged.contains(destroyed.getID()))
			{
				Requests.removeFromMissileControl(this, destroyed);
			}
		}
	}

	override
	public void setHealth (float newHealth)
	{
		base.setHealth(newHealth);

		// Exact 0 is reached because addDamage clamps health at 0.
		if (NetworkManager.isServer() && newHealth == 0)
		{
			// Missiles crash on the spot
			removeAllControlled();
		}
	}

	override
	public void setDisabled (bool val)
	{
		base.setDisabled(val);

		if (NetworkManager.isServer())
		{
			// Only disabling releases missiles. Enabling again does not restore control.
			if (val)
			{
				removeAllControlled();
			}
		}
	}

	private void removeAllControlled()
	{
		// The set is cleared after this loop, not inside it, because it is being enumerated.
		foreach (int missileID in currentlyManaged)
		{
			DeployedUnit missile = GameController.fromID(missileID);
			
			if (missile == null)
			{
				// Missile is likely in flight, need to cancel it so that Missile Control module can still destroy them
				DeployedUnit parentUnit = GameController.fromID(parent);
				
				if (parentUnit != null)
				{
					parentUnit.cancelFire(missileID);
				}
			}
			else
			{
				Requests.destroyUnit(missile);
				NetworkManager.addToLog(missileID, "A " + missile.getClass().getName() + " lost its guidance and crashed");
			}
		}
		
		// If an unit is controlled, but not yet in flight, it stays in the hangar. See fireMissile.
		currentlyManaged.clear();
	}


	override
	public void updateTime(float delta)
	{
		// need parent pos
		DeployedUnit unit = GameController.fromID(parent);

		if (unit == null)
		{
			Debug.LogWarning("Null parent for missile controller");
			return;
		}

		// Flag the missiles guidance as lost
		List<DeployedUnit> lostMissiles = new List<DeployedUnit>();

		foreach (int missileID in currentlyManaged)
		{			
			// A missile is lost only when it is outside range and angle and also more than 1000
			// units from the parent. Ids with no deployed unit are skipped.
			DeployedUnit missile = GameController.fromID(missileID);

			// If it's in far range, don't even bother
			if (missile != null && !isInRangeAndAngle(missile) && unit.getPosition().distance(missile.getPosition()) > 1000)
			{
				Debug.Log (missile.getID() + "; " + getID() + " Lost guidance");
				lostMissiles.Add(missile);
			}
		}

		// Removal is requested after the enumeration ends and before another controller is
		// searched for.
		foreach (DeployedUnit missile in lostMissiles)
		{
			Requests.removeFromMissileControl(this, missile);
		}

		// Find a new missile control module
		// Missile already inflight, find a new missile control module
		// Note : Missiles still inside the hangar are ignored
		foreach (DeployedUnit missile in lostMissiles)
		{
			if (unit.availableMissileControlSlots(missile) > 0)
			{
				unit.addControlledMissile(missile, missile);
			}
			else
			{
				// With no free slot on the parent unit, the missile is destroyed.
				Requests.destroyUnit(missile);
				NetworkManager.addToLog(missile.getID(), "A " + missile.getClass().getName() + " lost its guidance and crashed YOLO");
			}
		}
	}



	
}
