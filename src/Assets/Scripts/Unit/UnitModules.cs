/*
 * Keeps, for the unit identified by an integer id, a list of pairs of module template and per-unit
 * module data, and answers every query about that unit by scanning the list. Most queries skip
 * entries whose data is not operational, and many return the value of the first match in list
 * order rather than combining modules. Movement figures depend on fuel, because an engine only
 * counts while getFuelAmount finds fuel of its type, so consumeFuel changes later speed results.
 * Store, missile control and illumination changes go through Requests. detectUnits and autoDef
 * read all deployed units from GameController on each call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UnitModules
{

    /// <summary>
    /// Only an id is held; the unit itself is looked up through GameController whenever a query
    /// needs its class, position or country.
    /// </summary>
    private int parent;
    /// <summary>
    /// Order matters: a placement's twin index points into this list, and first-match queries pick
    /// the earliest suitable entry.
    /// </summary>
    private List<Tuple<Module, ModuleData>> modules;

    /// <summary>
    /// When constructModules is false the list starts empty and is filled later through
    /// addModuleData.
    /// </summary>
    public UnitModules(int parent, Class unitClass, bool constructModules = true){ //construct useless when toDeploy unit
        Assert.IsNotNull(unitClass);
        this.parent = parent;
        modules = new List<Tuple<Module, ModuleData>>();
        if(constructModules){
            foreach(ModulePlacement placement in unitClass.getModulePlacements()){
                ModuleData data = placement.module.getData(parent, placement.angleOffset, placement.position);

                // The twin index must refer to a placement earlier in the class's list, because
                // only entries already added can be indexed here. The new data is attached as a
                // hidden twin of that entry and is still appended as an entry of its own.
                if(placement.twin != -1){
                    modules[placement.twin]._2.addHiddenTwin(data);
                }
                modules.Add(new Tuple<Module, ModuleData>(placement.module, data));
            }
        }

    }

    public void addModuleData(ModuleData data){
        // The template comes from the data itself, so the pair always matches.
        modules.Add(new Tuple<Module, ModuleData>(data.getTemplate(), data));
    }

    /// <summary>
    /// The live list is returned, so a caller's changes alter this unit's modules.
    /// </summary>
    public List<Tuple<Module, ModuleData>> getModules(){
        return modules;
    }

    /// <summary>
    /// Goes to the first launcher in list order, without checking whether it is operational or can
    /// launch the stored unit's class.
    /// </summary>
    public void addReadyToLaunch(StoredUnit stored){ //hack to allow ready to ready transfer
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is LauncherModule){
                Requests.setStore(stored, (LauncherModuleData)tuple._2);
                return;
            }
        }
    }

    /// <summary>
    /// The first launcher or storage module receives the unit, whatever its state. The cast needs
    /// the data of both kinds to be ContainerModuleData.
    /// </summary>
    public void store(StoredUnit stored){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is LauncherModule || tuple._1 is StorageModule){
                Requests.setStore(stored, (ContainerModuleData)tuple._2);
                return;
            }
        }
    }

    public void addToStorage(StoredUnit stored){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is StorageModule){
                Requests.setStore(stored, (StorageModuleData)tuple._2);
                return;
            }
        }
    }

    /// <summary>
    /// Sums the counts from every operational launcher; matching against unitClass is left to the
    /// launcher data.
    /// </summary>
    public int getNumberReadyToLaunch(Class unitClass){
        int cpt = 0;
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._2 is LauncherModuleData && tuple._2.isOperationnal()){
                LauncherModuleData launcher = (LauncherModuleData)tuple._2;
                cpt += launcher.getNumberIdleStored(unitClass);
            }
        }

        return cpt;
    }

    public int getNumberIdleStored(Class unitClass){
        int cpt = 0;
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._2 is StorageModuleData && tuple._2.isOperationnal()){
                StorageModuleData storage = (StorageModuleData)tuple._2;
                cpt += storage.getNumberIdleStored(unitClass);
            }
        }
        return cpt;
    }

    /// <summary>
    /// Same sum as getNumberIdleStored, but storage modules whose template can load ammo are
    /// skipped. The cast of the template to StorageModule relies on StorageModuleData always being
    /// paired with a StorageModule.
    /// </summary>
    public int getNumberInStorage(Class unitClass){
        int cpt = 0;
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._2 is StorageModuleData && tuple._2.isOperationnal() && !((StorageModule)tuple._1).canLoadAmmo()){
                StorageModuleData storage = (StorageModuleData)tuple._2;                
                cpt += storage.getNumberIdleStored(unitClass);
            }
        }
        return cpt;
    }

    public List<StoredUnit> getUnitsOnDeck(){
        List<StoredUnit> fin = new List<StoredUnit>();
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._2 is ContainerModuleData && tuple._2.isOperationnal()){
                ContainerModuleData container = (ContainerModuleData)tuple._2;
                fin.AddRange(container.getUnitsOnDeck());
            }
        }
        return fin;
    }

    public List<StoredUnit> getUnitsReady(){
        List<StoredUnit> fin = new List<StoredUnit>();
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._2 is LauncherModuleData && tuple._2.isOperationnal()){
                LauncherModuleData launcher = (LauncherModuleData)tuple._2;
                fin.AddRange(launcher.getUnitsReady());
            }
        }

        return fin;
    }

    /// <summary>
    /// Landing is allowed as soon as one operational launcher's template can launch the landing
    /// unit's class; with no launcher the answer is false.
    /// </summary>
    public bool canBeLandedOn(DeployedUnit unit){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._2 is LauncherModuleData && tuple._2.isOperationnal()){
                LauncherModule l = (LauncherModule)tuple._1;
                if(l.canLaunch(unit.getClass())){
                    return true;
                }
            }
        }
        return false;
    }

    public bool isFiring(Class unitClass){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._2 is LauncherModuleData && tuple._2.isOperationnal() && ((LauncherModuleData)tuple._2).isFiring(unitClass)){
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Any missile control data that refuses makes this false, operational or not; a unit with no
    /// missile control gives true.
    /// </summary>
    public bool canSafelyTurnOffMissileControl(){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._2 is MissileControlModuleData && !((MissileControlModuleData)tuple._2).canBeSafelyTurnedOff()){
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the first non-null idle unit from operational launchers in list order, or null.
    /// </summary>
    public StoredUnit getIdleReadyToLaunch(Class unitClass){ //used for RTP
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._2 is LauncherModuleData && tuple._2.isOperationnal()){
                StoredUnit unit = ((LauncherModuleData)tuple._2).getIdleStored(unitClass);
                if(unit != null){
                    return unit;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Searches operational storage modules only, so units sitting in launchers are never returned.
    /// </summary>
    public StoredUnit getIdleInStorage(Class unitClass){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._2 is StorageModuleData && tuple._2.isOperationnal()){
                StoredUnit unit = ((StorageModuleData)tuple._2).getIdleStored(unitClass);
                if(unit != null){
                    return unit;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Runs the same search as getIdleInStorage.
    /// </summary>
    public StoredUnit getIdleStored(Class unitClass){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._2 is StorageModuleData && tuple._2.isOperationnal()){
                StoredUnit unit = ((StorageModuleData)tuple._2).getIdleStored(unitClass);
                if(unit != null){
                    return unit;
                }
            }
        }
        return null;
    }

    public List<StoredUnit> getAllStored(){

        List<StoredUnit> ans = new List<StoredUnit>();
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._2 is ContainerModuleData && tuple._2.isOperationnal()){
                ans.AddRange(((ContainerModuleData)tuple._2).getAllStored());
            }
        }
        return ans;
    }

    /// <summary>
    /// First operational launcher whose template accepts the class, or null; callers must handle
    /// null.
    /// </summary>
    public LauncherModuleData getLauncherModule(Class toBeLaunched){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._2 is LauncherModuleData && tuple._2.isOperationnal() && ((LauncherModule)tuple._1).canLaunch(toBeLaunched)){
                return (LauncherModuleData)tuple._2;
            }
        }
        return null;
    }

    public StorageModuleData getStorageModule(Class toBeStored){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._2 is StorageModuleData && tuple._2.isOperationnal() && ((StorageModule)tuple._1).canStore(toBeStored)){
                return (StorageModuleData)tuple._2;
            }
        }
        return null;
    }

    public ContainerModuleData getContainerModule(Class toBeStored){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._2 is ContainerModuleData && tuple._2.isOperationnal() && ((ContainerModule)tuple._1).canStore(toBeStored)){
                return (ContainerModuleData)tuple._2;
            }
        }
        return null;
    }

    /// <summary>
    /// Like getContainerModule, but the template must also be able to load ammo.
    /// </summary>
    public ContainerModuleData getLoaderModule(Class toBeStored){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._2 is ContainerModuleData && tuple._2.isOperationnal() && ((ContainerModule)tuple._1).canStore(toBeStored) && ((ContainerModule)tuple._1).canLoadAmmo()){
                return (ContainerModuleData)tuple._2;
            }
        }
        return null;
    }

    /// <summary>
    /// Averages the maximum speeds of operational engines that still have fuel of their own type.
    /// Propellers are counted separately for the Boat penalty below.
    /// </summary>
    public float getMaxSpeed(GraphParams param){
        int realCounter = 0;
        float speed = 0;
        int enginesCounter = 0;
        int enginesAliveCounter = 0;
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is EngineModule && tuple._2.isOperationnal()){

                if(getFuelAmount(((EngineModule)tuple._1).getFuelType()) > 0){
                    realCounter += 1;
                    // Incremental mean: engines of 300 and 500 give 300 after the first and then
                    // 300 + (500-300)/2 = 400.
                    speed += (((EngineModule)tuple._1).getMaxSpeed(param) - speed)/realCounter;
                }
                
            }
            else if(tuple._1 is PropellerModule){
                if(tuple._2.isOperationnal()){
                    enginesAliveCounter += 1;        
                }
                enginesCounter+=1;
            }
        }

        // For Boat class units the speed scales with the square root of the share of working
        // propellers: 2 of 4 alive gives 400 * sqrt(0.5) ≈ 283. With no propellers at all the
        // speed is 0.
        if(GameController.unitFromID(parent).getClass().getClassType() == ClassType.Boat){ //penalty on submarines
            if(enginesCounter == 0){
                speed = 0;    
            }
            else {
                speed *= Mathf.Sqrt((float)enginesAliveCounter/(float)enginesCounter);
            }
        }

        return speed;
    }

    /// <summary>
    /// Taken from the first operational engine with fuel; 0 when there is none.
    /// </summary>
    public float getMinSpeed(){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is EngineModule && tuple._2.isOperationnal()){
                if(getFuelAmount(((EngineModule)tuple._1).getFuelType()) > 0){
                    return ((EngineModule)tuple._1).getMinSpeed();
                }
            }
        }
        return 0;
    }

    public float getAcceleration(){
        // A unit that cannot be steered reports no acceleration, even with working engines.
        if(!canBeSteered()){
            return 0;
        }
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is EngineModule && tuple._2.isOperationnal()){
                if(getFuelAmount(((EngineModule)tuple._1).getFuelType()) > 0){
                    return ((EngineModule)tuple._1).getAcceleration();
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Reuses the first engine's acceleration and ignores its operational state and fuel, so a unit
    /// with dead engines still decelerates.
    /// </summary>
    public float getDeceleration(){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is EngineModule){
                return ((EngineModule)tuple._1).getAcceleration();
            }
        }
        return 0;
    }

    public float getAngularSpeed(){

        // A unit that cannot be steered cannot turn, whatever its engines.
        if(!canBeSteered()){
            return 0;
        }
        float angularSpeed = 0; 
        int enginesCounter = 0;
        int enginesAliveCounter = 0;
        int ruddersAliveCounter = 0;
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is EngineModule && tuple._2.isOperationnal()){
                if(getFuelAmount(((EngineModule)tuple._1).getFuelType()) > 0){
                    // Plain assignment, so the last fueled engine in list order sets the rate
                    // rather than an average.
                    angularSpeed = ((EngineModule)tuple._1).getAngularSpeed();
                }
                
            }
            else if(tuple._1 is PropellerModule){
                if(tuple._2.isOperationnal()){
                    enginesAliveCounter += 1;        
                }
                enginesCounter+=1;    
            }
            else if(tuple._1 is RudderModule && tuple._2.isOperationnal()){
                ruddersAliveCounter += 1;
            }
        }
        // Boat class units need at least one working rudder and at least one propeller. The rate
        // then scales linearly with working propellers, so 3 of 4 alive turns 20 into 15.
        if(GameController.unitFromID(parent).getClass().getClassType() == ClassType.Boat){ //penalty on submarines
            if(enginesCounter == 0 || ruddersAliveCounter == 0){
                return 0;    
            }
            else {
                return angularSpeed*enginesAliveCounter/((float)enginesCounter);
            }
        }
        else return angularSpeed;

    }

    /// <summary>
    /// Altitude and angle figures come from the first operational engine with fuel, or 0 when there
    /// is none.
    /// </summary>
    public float getVerticalAngleRange(){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is EngineModule && tuple._2.isOperationnal()){
                if(getFuelAmount(((EngineModule)tuple._1).getFuelType()) > 0){
                    return ((EngineModule)tuple._1).getVerticalAngleRange();
                }
            }
        }
        return 0;
    }

    public float getCruiseAltitude(){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is EngineModule && tuple._2.isOperationnal()){
                if(getFuelAmount(((EngineModule)tuple._1).getFuelType()) > 0){
                    return ((EngineModule)tuple._1).getCruiseAltitude();
                }
            }
        }
        return 0;
    }

    public float getMinAltitude(){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is EngineModule && tuple._2.isOperationnal()){
                if(getFuelAmount(((EngineModule)tuple._1).getFuelType()) > 0){
                    return ((EngineModule)tuple._1).getMinAltitude();
                }
            }
        }
        return 0;
    }

    public float getMaxAltitude(){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is EngineModule && tuple._2.isOperationnal()){
                if(getFuelAmount(((EngineModule)tuple._1).getFuelType()) > 0){
                    return ((EngineModule)tuple._1).getMaxAltitude();
                }
            }
        }
        return 0;
    }

    public MissileTechnique getMissileTechnique(){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is GuidanceModule && tuple._2.isOperationnal()){
                return ((GuidanceModule)tuple._1).getMissileTechnique();
            }
        }
        // With no operational guidance the unit falls back to sea skimming.
        return MissileTechnique.SeaSkimming; //default
    }

    public List<Tuple<float, float>> getLandingPattern(){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is CommandModule && tuple._2.isOperationnal()){
                return ((CommandModule)tuple._1).getLandingPattern();
            }
        }
        return new List<Tuple<float, float>>();
    }

    public float getFailProbability(float delta){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is GuidanceModule && tuple._2.isOperationnal()){
                return ((GuidanceModule)tuple._1).getFailProbability(delta);
            }
        }
        // Without an operational guidance module the failure probability is 1.
        return 1;
    }

    public float getDamage(){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is WarheadModule && tuple._2.isOperationnal()){
                return ((WarheadModule)tuple._1).getDamage();
            }
        }
        // Without an operational warhead the unit deals no damage.
        return 0;
    }

    public float getCIWSRange(){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is CIWSModule && tuple._2.isOperationnal()){
                return((CIWSModule)tuple._1).getMaxRange();
            }
        }
        // A result of 0 keeps autoDef from ever calling CIWSFire, because no distance is below 0.
        return 0; 
    }

    /// <summary>
    /// Adds up what is left in every operational tank of the type; getFuelLeft computes the same
    /// sum.
    /// </summary>
    public float getFuelAmount(FuelType fuelType){
        float amount = 0;
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is FuelTankModule && tuple._2.isOperationnal()){
                if(((FuelTankModule)tuple._1).getFuelType() == fuelType){
                    amount += ((FuelTankModuleData)tuple._2).getFuelLeft();
                }
            }
        }
        return amount;
    }

    /// <summary>
    /// Each module that is not a hidden twin takes the full amount; it is not split among modules.
    /// </summary>
    public void addDamage(float amount){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(!tuple._2.isAHiddenTwin()){
                tuple._2.addDamage(amount);
            }
        }
    }

    
    public bool canBeCommanded(){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is CommandModule && tuple._2.isOperationnal()){
                if(((CommandModule)tuple._1).getCanCommand()){
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Steering needs either an operational command module that allows it or any operational
    /// guidance module.
    /// </summary>
    public bool canBeSteered(){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is CommandModule && tuple._2.isOperationnal()){
                if(((CommandModule)tuple._1).getCanSteer()){
                    return true;
                }
            }
            if(tuple._1 is GuidanceModule && tuple._2.isOperationnal()){
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// One non-operational hull module is enough to count as dead; a unit with no hull module never
    /// is.
    /// </summary>
    public bool isHullDead(){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is HullModule){
                if(!tuple._2.isOperationnal()){
                    return true;
                }
            }
        }
        return false;
    }

    public bool hasRadarOn(){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is ActiveModule && tuple._2.isOperationnal()){
                return true;
            }
        }
        return false;
    }



    /// <summary>
    /// Adds the free slots of every operational missile control module that has the target in range
    /// and angle.
    /// </summary>
    public int availableMissileControlSlots(DeployedUnit target){
        int cpt = 0;
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is MissileControlModule && tuple._2.isOperationnal() && ((MissileControlModuleData)tuple._2).isInRangeAndAngle(target)){
                cpt += ((MissileControlModuleData)tuple._2).getRemainingSlots();
            }
        }
        return cpt;

    }

    /// <summary>
    /// The missile goes to the first suitable module with a free slot. If there is none it is
    /// silently not controlled, so callers should check availableMissileControlSlots first.
    /// </summary>
    public void addControlledMissile(Unit missile, DeployedUnit target){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is MissileControlModule && tuple._2.isOperationnal() && ((MissileControlModuleData)tuple._2).isInRangeAndAngle(target)){
                MissileControlModuleData data = (MissileControlModuleData)tuple._2;
                if(data.getRemainingSlots() > 0){
                    Requests.addToMissileControl(data, missile);
                    return;
                }
            }
        }
    }

    public bool hasAvailableIlluminatingSlots(DeployedUnit target){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is IlluminatorModule && tuple._2.isOperationnal()){
                if(((IlluminatorModuleData)tuple._2).getRemainingSlots() > 0 && ((IlluminatorModuleData)tuple._2).isInRangeAndAngle(target)){
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the same test as hasAvailableIlluminatingSlots, so a true result there means this call
    /// registers the target.
    /// </summary>
    public void illuminateTarget(DeployedUnit target){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is IlluminatorModule && tuple._2.isOperationnal()){
                if(((IlluminatorModuleData)tuple._2).getRemainingSlots() > 0 && ((IlluminatorModuleData)tuple._2).isInRangeAndAngle(target)){
                    Requests.addToIlluminated((IlluminatorModuleData)tuple._2, target);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Collects the fuel types of operational engines first, then looks for an operational tank
    /// holding some of one of those types. Fuel no working engine can burn does not count.
    /// </summary>
    public bool hasFuelLeft(){
        Set<FuelType> engineFuels = new Set<FuelType>();
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is EngineModule && tuple._2.isOperationnal()){
                engineFuels.add(((EngineModule)tuple._1).getFuelType());
            }
        }

        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is FuelTankModule && tuple._2.isOperationnal()){
                if(((FuelTankModuleData)tuple._2).getFuelLeft() > 0 && engineFuels.contains(((FuelTankModule)tuple._1).getFuelType())){
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Counts operational engines per fuel type and picks the largest count. Only a strictly
    /// greater count replaces the choice, so a tie goes to the type enumerated first. With no
    /// engines the result is FuelType.None.
    /// </summary>
    public FuelType getMainFuelType(){ //such a hack, i know...
        Dictionary<FuelType, int> engineFuels = new Dictionary<FuelType,int>();
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is EngineModule && tuple._2.isOperationnal()){
                EngineModule engine = (EngineModule)tuple._1;
                if(engineFuels.ContainsKey(engine.getFuelType())){
                    engineFuels[engine.getFuelType()] += 1;
                }
                else {
                    engineFuels[engine.getFuelType()] = 1;
                }
            }
        }
        int nb = 0;
        FuelType fuelType = FuelType.None;
        foreach(KeyValuePair<FuelType, int> pair in engineFuels){
            if(pair.Value > nb){
                nb = pair.Value;
                fuelType = pair.Key;
            }
        }
        return fuelType;
    }

    public float getFuelLeft(FuelType fuelType){
        float fuelLeft = 0;
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is FuelTankModule && tuple._2.isOperationnal()){
                if(((FuelTankModule)tuple._1).getFuelType() == fuelType){
                    fuelLeft += ((FuelTankModuleData)tuple._2).getFuelLeft();
                }
            }
        }
        return fuelLeft;      
    }

    public float getConsumption(FuelType fuelType, GraphParams param){
        float maxSpeed = getMaxSpeed(param);
        // Throttle ratio used for consumption: current speed 200 against a max of 400 gives 0.5. A
        // max speed of 0 gives 0 instead of dividing by zero.
        float ratio = maxSpeed > 0 ? param.currentSpeed/maxSpeed : 0;
        float consumption = 0;
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is EngineModule && tuple._2.isOperationnal() && ((EngineModule)tuple._1).getFuelType() == fuelType){
                // This is a rate; consumeFuel multiplies the same per-engine figure by delta to
                // get an amount.
                consumption += ((EngineModule)tuple._1).getFuelConsumption(ratio);
            }
        }
        return consumption;
    }

    /// <summary>
    /// Each operational engine draws its own share from tanks of its type, without first checking
    /// that fuel remains.
    /// </summary>
    public void consumeFuel(float delta, GraphParams param){
        float maxSpeed = getMaxSpeed(param);
        float ratio = maxSpeed > 0 ? param.currentSpeed/maxSpeed : 0;
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is EngineModule && tuple._2.isOperationnal()){
                EngineModule engine = (EngineModule)tuple._1;
                removeFuel(engine.getFuelType(), engine.getFuelConsumption(ratio)*delta);
            }
        }
    }

    /// <summary>
    /// Drains matching operational tanks in list order. For tanks of 30 and 50 and an amount of 40,
    /// the first drops to 0, 10 remains, and the second ends at 40. If every tank runs dry, the
    /// rest of the amount is dropped and no level goes below 0.
    /// </summary>
    private void removeFuel(FuelType fuelType, float amount){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is FuelTankModule && tuple._2.isOperationnal()){
                if(((FuelTankModule)tuple._1).getFuelType() == fuelType){
                    float fuelInTank = ((FuelTankModuleData)tuple._2).getFuelLeft();
                    if(fuelInTank < amount){
                        amount-=fuelInTank;
                        ((FuelTankModuleData)tuple._2).setFuelLeft(0);
                    }
                    else {
                        ((FuelTankModuleData)tuple._2).setFuelLeft(fuelInTank-amount);
                        break;
                    }
                }
            }
        }

    }

    /// <summary>
    /// True enables active and missile control modules and false disables them, whatever their
    /// operational state.
    /// </summary>
    public void setEMCON(bool value){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is ActiveModule || tuple._1 is MissileControlModule){
                tuple._2.setDisabled(!value);
            }
        }
    }

    /// <summary>
    /// For each operational detection module, checks every deployed unit it can detect that is not
    /// yet visible to the parent's country this round. A target needs to be in range and angle and
    /// to have a clear line of sight, then its visibility is raised by fixed thresholds; no random
    /// draw is made.
    /// </summary>
    public void detectUnits(){
        DeployedUnit parent = GameController.fromID(this.parent);
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is DetectionModule && tuple._2.isOperationnal()){
                foreach(DeployedUnit target in GameController.getDeployedUnits()){
                    if(((DetectionModule)tuple._1).canDetect(target.getClass().getClassType()) && target.getNewVisibility(parent.getClass().getCountry()) != Visibility.Visible){
                        Vertex from = parent.getPosition();

                        GameVertex pos = Converter.metersToGameCoo(from);
                        Vector3 direction = (target.getPosition()-from).normalized().getValue();

                        float dis = (target.getPosition()-from).norm();

                        DetectionModule detection = (DetectionModule)tuple._1;

                        if(((DetectionModuleData)tuple._2).isInRangeAndAngle(target)){

                            // The ray starts at the parent's position, with x and y scaled to game
                            // units and z kept as is. It spans the scaled distance against layer
                            // mask 2^2 = 4, which is layer 2 only. A hit blocks detection.
                            if(!Physics.Raycast(new Vector3(pos.getVector().x, pos.getVector().y, from.z()), direction, Converter.metersToGameCoo(dis), (int)Mathf.Pow(2, 2))){ //layer mask

                                float detectionProb = 0;
                                if(detection is ActiveModule){ //penalty for active radar
                                    // For half the maximum range and accuracy 1: 0.5^0.3 ≈ 0.81,
                                    // below both thresholds. A passive module against a target
                                    // with radar on triples this to about 2.4 and makes it
                                    // Visible. A passive module against a silent target keeps 0.
                                    detectionProb = Mathf.Pow(1-dis/detection.getMaxRange(), 0.3f)*detection.getAccuracy();
                                }     
                                else if(detection is PasssiveModule && target.hasRadarOn()){ //bonus if passive and target uses radar
                                    detectionProb = Mathf.Pow(1-dis/detection.getMaxRange(), 0.3f)*detection.getAccuracy()*3;
                                }


                                // Above 0.95 the target becomes Visible. Above 0.9 an Invisible
                                // target is only raised to Unknown, and a target already Unknown
                                // stays so. NaN from a negative base compares false and changes
                                // nothing.
                                if(detectionProb > 0.95){
                                    target.setNewVisibility(parent.getClass().getCountry(), Visibility.Visible);
                                }
                                else if(detectionProb > 0.9 && target.getNewVisibility(parent.getClass().getCountry()) == Visibility.Invisible){
                                    target.setNewVisibility(parent.getClass().getCountry(), Visibility.Unknown);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reacts only to enemy missiles that the parent has not already targeted and that its country
    /// does not see as Invisible. Antimissiles are tried first within
    /// MAX_DISTANCE_MISSILE_AUTO_DEF; the CIWS takes over only when none were fired and the missile
    /// is within CIWS range.
    /// </summary>
    public void autoDef(float delta){ //shoot down missiles autonomously
        DeployedUnit parent = GameController.fromID(this.parent);
        float maxCIWSRange = getCIWSRange();

        foreach(DeployedUnit target in GameController.getDeployedUnits()){

            float dis = (parent.getPosition() - target.getPosition()).norm();
            if(target.getClass().getClassType() == ClassType.Missile && target.getClass().getCountry().getRelation(parent.getClass().getCountry()) == Relation.Ennemy && !parent.hasAlreadyBeenTargeted(target) && target.getVisibility(parent.getClass().getCountry()) != Visibility.Invisible){

                
                bool missileFired = false;
                // First, try to fire an antimissile
                if(dis < Constants.MAX_DISTANCE_MISSILE_AUTO_DEF){
                    missileFired = autoDefMissilesFire(parent, target);
                }

                // If nothing fired and the target is in the CIWS range, try a CIWS
                if(!missileFired && dis < maxCIWSRange){
                    CIWSFire(parent, target);
                }
            }
        }
    }

    /// <summary>
    /// Tries the auto-defence classes in order and fires one salvo of the first class that can
    /// fire. Marking the target makes autoDef skip it on later calls.
    /// </summary>
    public bool autoDefMissilesFire(DeployedUnit parentUnit, DeployedUnit target){
        foreach(Class antimissileClass in parentUnit.getClass().getMissileAutoDef()){
            if(parentUnit.canFire(antimissileClass, parentUnit.getAntimissileSalvo(antimissileClass), target)){
                
                //avoid infinite recursive fire of salvo
                parentUnit.fire(antimissileClass, parentUnit.getAntimissileSalvo(antimissileClass), target);
                parentUnit.setTargeted(target);
                return true;
            }
        }
        return false;

    }


    /// <summary>
    /// Does not stop at the first mount: every operational CIWS that can fire starts engaging the
    /// same target, and each one marks it as targeted.
    /// </summary>
    public void CIWSFire(DeployedUnit parentUnit, DeployedUnit target){
        foreach(Tuple<Module, ModuleData> tuple in modules){
            if(tuple._1 is CIWSModule && tuple._2.isOperationnal()){
                CIWSModuleData data = (CIWSModuleData)tuple._2;
                if(data.canFire(target)){
                    data.beginFire(target);
                    parentUnit.setTargeted(target);                     
                
                }
            } 
        }    
    }

}
