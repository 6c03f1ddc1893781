/*
 * Tracks which missiles one illuminator is currently illuminating and how many of its slots
 * remain.
 */
using System.Collections.Generic;
using UnityEngine;

public class IlluminatorModuleData : AngularModuleData
{
    private Set<DeployedUnit> currentlyTargeted;

    public IlluminatorModuleData(int parent, Module template, float angleOffset, Vector position) : base(parent, template, angleOffset, position)
    {
        currentlyTargeted = new Set<DeployedUnit>();
    }

    public int getRemainingSlots()
    {
        return ((IlluminatorModule)template).getSlots() - currentlyTargeted.count();
    }

    /// <summary>
    /// Marks the missile as illuminated before recording it.
    /// </summary>
    public void addTargetedMissile(DeployedUnit missile)
    {
        missile.setIlluminated(true);
        currentlyTargeted.add(missile);
    }

    /// <summary>
    /// Looks the missile up by ID; if several match, the last one found is removed.
    /// </summary>
    public void removeTargetMissile(int missileID)
    {
        DeployedUnit todelete = null;
        foreach (DeployedUnit missile in currentlyTargeted)
        {
            if (missile.getID() == missileID)
            {
                todelete = missile;
            }
        }
        currentlyTargeted.remove(todelete);
    }
    
    /// <summary>
    /// Removal goes through Requests.removeFromIlluminated instead of editing the set here.
    /// </summary>
    public override void checkDestroyedUnits(List<DeployedUnit> destroyedUnits)
    {
        foreach (DeployedUnit missile in destroyedUnits)
        {
            if (currentlyTargeted.contains(missile))
            {
                Requests.removeFromIlluminated(this, missile);
            }
        }
    }
}
