using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;

public class StoredUnit: Unit
{
    private ContainerModuleData store;
    private LoadingState loadingState;
    
    public StoredUnit(Class unitClass): base(unitClass)
    {
        this.loadingState = LoadingState.None;
        // Every constructor registers the unit with GameController as a stored unit; deploy()
        // removes it from that list again.
        GameController.addStoredUnit(this);
    }

    public StoredUnit(DeployedUnit deployed) : base(deployed)
    {
        this.loadingState = LoadingState.None;
        GameController.addStoredUnit(this);
        // Keeps the loadout the unit had while deployed, since the base constructor does not copy
        // it.
        this.currentLoadout = deployed.getCurrentLoadout();
    }

    public StoredUnit(int id, int classID): base(id, classID)
    {
        this.loadingState = LoadingState.None;
        GameController.addStoredUnit(this);
    }

    /**
     * <summary>Move a unit from one place to another. Can only be done on a StoredUnit, i.e. between two ContainerModule, ajusting the modules available.</summary>
     **/
    public void changeStore(ContainerModuleData store)
    {
        // Already in this store: return early to skip a pointless remove and re-add.
        if (this.store == store)
        {
            return;
        }

        // Detach from the old store first so the unit is never listed in two stores at once.
        this.removeFromStore();
        this.store = store;
        // store must not be null here; use removeFromStore to only detach.
        store.addToStored(this);
    }

    /**
     * <summary>Remove the store information.</summary>
     **/
    public void removeFromStore()
    {
        if (this.store == null)
        {
            return;
        }
        
        store.removeFromStored(this);
        this.store = null;
    }

    // getters
    public ContainerModuleData getStore()
    {
        return store;
    }

    // to know if the unit is being loaded
    public bool isBeingLoaded()
    {
        // Any state other than None counts as being loaded.
        return loadingState != LoadingState.None;
    }

    // setter
    public void setLoadingState(LoadingState newState)
    {
        loadingState = newState;
    }

    // getter
    public LoadingState getLoadingState()
    {
        return loadingState;
    }

    /**
     * <summary>Create a new DeployedUnit with the same id a class after removing it from the ContainerModuleData it was stored in.</summary>
     **/
    public DeployedUnit deploy()
    {
        // Only a unit that sits in a store can be deployed.
        Assert.IsNotNull(store);
        // The deployed unit starts at the position of the unit that owns the store.
        var position = GameController.fromID(store.getParent()).getPosition();
        
        store.removeFromStored(this);
        // Keeps the same id, class and modules through the Unit copy constructor.
        DeployedUnit result = new DeployedUnit(this, position);
        
        // add it only to the deployed list in the game controller
        GameController.addDeployedUnit(result);
        GameController.removeStoredUnit(this);
        
        // set the same loadout as the parent
        result.setCurrentLoadout(getCurrentLoadout());
        
        return result;
    }
}
