/*
 * Per-unit launcher state on top of the container contents, with a fire cooldown kept apart from
 * the load cooldown. tryToFire sends a stored missile at a target unit or position, and launch
 * deploys a stored unit beside the parent; both restart the fire cooldown. canLaunchMessage and
 * the readiness lists let callers check first. updateTime runs the base load countdown and then
 * the fire countdown.
 */
using System.Collections.Generic;
using UnityEngine;

public class LauncherModuleData : ContainerModuleData {

	private float fireWaitingTime;

	public LauncherModuleData(int parent, Module template, Vector position) : base(parent, template, position)
	{
		fireWaitingTime = 0;
	}


	/// <summary>
	/// Counts every stored unit per class, whatever its loading state.
	/// </summary>
	public List<Tuple<Class, int>> getReadyToLaunch() {
		Dictionary<Class, int> countPerClass = new Dictionary<Class, int>();
		foreach (StoredUnit stored in storedUnits)
		{
			if (countPerClass.ContainsKey(stored.getClass()))
			{
				countPerClass[stored.getClass()] = countPerClass[stored.getClass()] + 1;
			}
			else
			{
				countPerClass[stored.getClass()] = 1;
			}
		}
		List<Tuple<Class, int>> ret = new List<Tuple<Class, int>>();
		foreach(KeyValuePair<Class, int> keyPair in countPerClass) {
			ret.Add(new Tuple<Class, int>(keyPair.Key, keyPair.Value));
		}
		return ret;
	}

	public bool tryToFire(StoredUnit toBeFired, DeployedUnit target, Vertex targetPosition)
	{
		if (fireWaitingTime > 0)
		{
			return false;
		}
		else
		{
			if (!storedUnits.Contains(toBeFired))
			{
				return false;
			}
			else
			{
                // Bearing from the x axis to the target, measured from the parent's position.
                float angle = new Vector(1, 0, 0).angle(targetPosition - GameController.fromID(parent).getPosition());
				Requests.fireMissile(GameController.fromID(parent), toBeFired, angle);
				// After fireMissile, the deployed unit is fetched under the stored unit's ID.
				DeployedUnit fired = GameController.fromID(toBeFired.getID());
				if (target != null)
				{
					Requests.changeTarget(fired, target);
				}
				else
				{
					// With no target unit, the missile is guided to the given position.
					fired.setGPSGuided();
				}
				Requests.missileMovement(fired, target, targetPosition, ((LauncherModule)template).getLaunchingTechnique());
				fireWaitingTime = ((LauncherModule)template).getWaitingTime();
				return true;
			}
		}
	}

    /// <summary>
    /// Runs no readiness check of its own. Places the unit at the class launch distance along the
    /// parent's heading: heading 0 and distance 500 put it 500 units along +x from the parent.
    /// </summary>
    public void launch(StoredUnit toBeLaunched)
    {
        Requests.deployUnit(toBeLaunched);
        float angle = GameController.fromID(parent).getAngle();
        Vector launchPosition = new Vector(Mathf.Cos(angle), Mathf.Sin(angle), 0);
        Requests.moveUnit(GameController.fromID(toBeLaunched.getID()), GameController.fromID(parent).getPosition() + launchPosition * toBeLaunched.getClass().getLaunchDistance(), false);
        Requests.setMotherShip(GameController.fromID(toBeLaunched.getID()), GameController.fromID(parent));
        Requests.addBird(GameController.fromID(parent), GameController.fromID(toBeLaunched.getID()));
        fireWaitingTime = ((LauncherModule)template).getWaitingTime();
    }

    public string canLaunchMessage(StoredUnit toBeLaunched)
    {
        // A cooldown is reported before a missing unit.
        if (fireWaitingTime > 0)
        {
            return "LAUNCHER NOT READY";
        }
        else if (!storedUnits.Contains(toBeLaunched))
        {
            return "UNIT NOT FOUND";
        }
        return "";
    }

    public bool canLaunch(StoredUnit toBeLaunched)
    {
        return canLaunchMessage(toBeLaunched) == "";
    }

    /// <summary>
    /// Non-missile units that are still in the magazine.
    /// </summary>
    public List<StoredUnit> getUnitsReady() {
        List<StoredUnit> ret = new List<StoredUnit>();
        foreach(StoredUnit stored in storedUnits)
        {
            if (stored.getClass().getClassType() != ClassType.Missile && stored.getLoadingState() == LoadingState.InMagazine) {
                ret.Add(stored);
            }
        }
        return ret;
    }

    /// <summary>
    /// Non-missile units outside the magazine, in any other loading state.
    /// </summary>
    public override List<StoredUnit> getUnitsOnDeck()
    {
        List<StoredUnit> ret = new List<StoredUnit>();
        foreach (StoredUnit stored in storedUnits)
        {
            if (stored.getClass().getClassType() != ClassType.Missile && stored.getLoadingState() != LoadingState.InMagazine)
            {
                ret.Add(stored);
            }
        }
        return ret;
    }
    /// <summary>
    /// True while the fire cooldown is running.
    /// </summary>
    public override bool isFiring()
    {
        return fireWaitingTime > 0;
    }
    /// <summary>
    /// True if any stored unit of the class is in the BeingFired state.
    /// </summary>
    public bool isFiring(Class unitClass)
    {
        foreach (StoredUnit stored in storedUnits)
        {
            if (stored.getClass() == unitClass && stored.getLoadingState() == LoadingState.BeingFired)
            {
                return true;
            }
        }
        return false;
    }
    public override void updateTime(float delta)
    {
        // The base load countdown runs first, then the fire cooldown is reduced, stopping at zero.
        base.updateTime(delta);
        fireWaitingTime = Mathf.Max(0, fireWaitingTime - delta);
    }
}
