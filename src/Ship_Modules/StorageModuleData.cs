using System.Collections.Generic;
using UnityEngine;

public class StorageModuleData : ContainerModuleData
{

	/**
	 * Parent in this case is the id of the deployed unit the weapon is installed in
	 */
	public StorageModuleData (int parent, Module template, Vector position) : base (parent, template, position)
	{

	}

	override
	public List<StoredUnit> getUnitsOnDeck()
	{
		List<StoredUnit> list = new List<StoredUnit> ();

		foreach (StoredUnit unit in storedUnits)
		{
			// Missiles and units without a loadout are left out of the deck list.
			if (unit.getClass().getClassType() != ClassType.Missile && unit.getCurrentLoadout() != null)
			{
				list.Add(unit);
			}
		}

		return list;
	}
}
