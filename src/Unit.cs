using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;

public abstract class Unit
{
    protected int id;
    protected Class unitClass;
    protected UnitModules modules;
    /// <summary>
    /// Stays null until a loadout is set, so getCurrentLoadout can return null.
    /// </summary>
    protected Loadout currentLoadout = null;
    
    public Unit(Class unitClass)
    {
        this.unitClass = unitClass;
        this.id = Util.freshId();
        // The id must be assigned before this line because the modules are built with getID().
        modules = new UnitModules(this.getID(), unitClass, true);
    }

    public Unit(Unit oldUnit)
    {
        this.unitClass = oldUnit.getClass();
        this.id = oldUnit.getID();
        // Keeps id, class and modules so the converted unit is still the same unit. The loadout is
        // not copied here, so callers set it themselves.
        modules = oldUnit.modules;
    }

    public Unit(int id, int classID)
    {
        // Rebuilds a unit with a known id instead of a fresh one; the class is looked up in
        // GameController from classID.
        this.unitClass = GameController.classFromID(classID);
        this.id = id;
        this.modules = new UnitModules(this.getID(), unitClass, false);
    }

    // get the unique id of the unity
    public int getID() 
    {
        return id;
    }

    // get the class of the unit
    public Class getClass()
    {
        return unitClass;
    }

    // get the Country of the class of the unit
    public Country getOwner()
    {
        return unitClass.getCountry();
    }

    /**
     * <summary>
     *     Return a copy of the module list of the unit.
     * </summary>
     */
        public List<Tuple<Module, ModuleData>> getModules()
    {
        return modules.getModules();
    }

        // used for StoredUnit that are to be launched, to add them
    // to modules to be fired after them
    public void addReadyToLaunch(StoredUnit stored)
    {
        modules.addReadyToLaunch(stored);
    }

    // used to put a StoredUnit in the storage of the modules
    public void addToStorage(StoredUnit stored)
    {
        modules.addToStorage(stored);
    }

        /**
     * <summary>
     *     Check if one of the module with spare fuel tank has a type of fuel left
     * </summary>
     * <param name="type">the type of fuel to be checked</param>
     * <returns>true if it has fuel left</returns>
     */
    public bool hasFuelLeft(FuelType type)
    {
        // Fuel counts only when the total is strictly above zero, so zero or a negative amount
        // means none left.
        return modules.getFuelAmount(type) > 0;
    }

    public bool hasRadarOn()
    {
        return modules.hasRadarOn();
    }

    /**
     * <summary>
     *     Return the slowest speed of the module with the propulsion skill.
     * </summary>
     */
    public float getMinSpeed()
    {
        return modules.getMinSpeed();
    }
    
    /**
     * <summary>
     *     Return the fastest speed of the module with the propulsion skill.
     * </summary>
     */
    public float getMaxSpeed()
    {
        // Asks the modules for their maximum speed using default GraphParams.
        return modules.getMaxSpeed(new GraphParams());
    }

    public float getMinAltitude()
    {
        return modules.getMinAltitude();
    }
    
    public float getMaxAltitude()
    {
        return modules.getMaxAltitude();
    }

    /**
     * <summary>
     *     Return whether it has a communication module and can therefore
     *     be steered or commanded.
     * </summary>
     */
    public bool canBeCommanded()
    {
        return modules.canBeCommanded();
    }

    /**
     * <summary>
     *     Return whether it has an internal communication module and can therefore
     *     be steered.
     * </summary>
     */
    public bool canBeSteered()
    {
        return modules.canBeSteered();
    }

    /**
     * <summary>
     *     Return the number of missiles the unit can still control.
     *     It takes into account both the spose available space for OutsiderSoftware and
     *     the fact that the target already has to be longer tracked by another
     * </summary>
     * <returns>the total of remaining slots for controlled missiles</returns>
     */
    public int availableMissileControlSlots(DeployedUnit target)
    {
        return modules.availableMissileControlSlots(target);
    }

    /**
     * <summary>
     *     Add a new controlled missile at any place in the list.
     * </summary>
     * <param name="missile">the unit to be tracked</param>
     * <param name="target">the target from which we ask the free slot for controledMissile</param>
     */
    public void addControlledMissile(Unit missile, DeployedUnit target)
    {
        modules.addControlledMissile(missile, target);
    }

    /**
     * <summary>
     *     Get the available container module that can contain the unit in parameter.
     * </summary>
     * <param name="toBeStored">the unit to store</param>
     * <returns>the container module if there is any</returns>
     */
    public ContainerModuleData getContainerModule(Class toBeStored)
    {
        return modules.getContainerModule(toBeStored);
    }

    // to add a module data at the unit
    public void addModuleData(ModuleData data)
    {
        modules.addModuleData(data);
    }

    // to get all the moduledatas of a given module
    public List<ModuleData> getModuleDatas(string moduleName)
    {
        List<ModuleData> result = new List<ModuleData>();
        foreach (Tuple<Module, ModuleData> module in getModules())
        {
            // Unique names must match exactly. Every matching module adds its data, and an empty
            // list is returned when none match.
            if (module._1.getUniqueName() == moduleName)
            {
                result.Add(module._2);
            }
        }

        return result;
    }

    // to set a loadout at the unit
    public void setCurrentLoadout(Loadout newLoadout)
    {
        currentLoadout = newLoadout;
    }

    // getter
    public Loadout getCurrentLoadout()
    {
        return currentLoadout;
    }
}
