/*
 * Per-unit contents of a container module: a list of stored units and a load cooldown.
 * tryToTransfert moves a unit into this container only when neither this container nor the unit's
 * current one is cooling down, and then charges both of them. updateTime counts the cooldown down,
 * stopping at zero.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ContainerModuleData : ModuleData
{

	protected float loadWaitingTime;
	/// <summary>
	/// This is the live list; getAllStored hands it out without copying it.
	/// </summary>
	protected List<StoredUnit> storedUnits;

	public ContainerModuleData(int parent, Module template, Vector position) : base(parent, template, position)
	{
		storedUnits = new List<StoredUnit>();
	}
    public void addToStored(StoredUnit stored)
    {
        storedUnits.Add(stored);
    }
    public void removeFromStored(StoredUnit unit)
    {
        storedUnits.Remove(unit);
    }
    public abstract List<StoredUnit> getUnitsOnDeck();
    /// <summary>
    /// Returns the first matching unit that is not being loaded, or null.
    /// </summary>
    public StoredUnit getIdleStored(Class unitClass)
    {
        foreach (StoredUnit unit in storedUnits)
        {
            if (unit.getClass() == unitClass && !unit.isBeingLoaded()) {
                return unit;
            }
        }
        return null;
    }
    public List<StoredUnit> getAllStored()
    {
        return storedUnits;
    }
    public bool tryToTransfert(StoredUnit toBeMoved)
    {
        if (loadWaitingTime > 0) //if the loader is charging
        {
            return false;
        }
        if (toBeMoved.getStore() != null && toBeMoved.getStore().loadWaitingTime > 0) //if the source is charing
        {
            return false;
        }
        // A unit already in this container succeeds with no wait charged. Otherwise, with this
        // wait at 2 s and the source at 3 s, this container gains 2 s and the source gains max(3,
        // 2) = 3 s.
        if (toBeMoved.getStore() != this)
        {
            loadWaitingTime += ((ContainerModule)template).getLoadWaitingTime();
            if (toBeMoved.getStore() != null)
            {
                toBeMoved.getStore().loadWaitingTime += Mathf.Max(((ContainerModule)toBeMoved.getStore().template).getLoadWaitingTime(), ((ContainerModule)template).getLoadWaitingTime());
            }
            Requests.setStore(toBeMoved, this);
        }
        return true;
    }

    public int getNumberIdleStored(Class unitClass) {
        int ret = 0;
        foreach (StoredUnit store in storedUnits) {
            // Counts only units in the magazine that have no loadout assigned.
            if (store.getClass() == unitClass && store.getLoadingState() == LoadingState.InMagazine && store.getCurrentLoadout() == null) {
                ret++;
            }
        }
        return ret;
    }
    public override void updateTime(float delta)
    {
        loadWaitingTime = Mathf.Max(0, loadWaitingTime - delta);
    }
}
