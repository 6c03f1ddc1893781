using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/**
 * Abstract representation of types of units
 */
public class Class
{
    /**Unique Name of the class */
    private string uniqueName;
    /**Name of the class */
    private string name;
    /**Id of the class */
    private int id;
    /**Sprite index of the class */
    private int sprite;
    /**Silhouette of the class */
    private Sprite silhouette;
    /**Silhouette scale of the class */
    private float silhouetteScale;
    /**Class type */
    private ClassType type;
    /**Country of the class */
    private Country country;
    /**The equipment of the class */
    private List<ModulePlacement> modulesPlacements;
    /**The GUI of the modules */
    private List<ModuleUI> modulesUI;
    /**The missiles that can be fired in auto defense */
    private List<Class> missilesAutoDef;
    /**The missiles that can be fired for strike */
    private List<Class> missilesStrike;
    /**The classes this unit can launch*/
    private List<Class> launchedClasses;
    /**The different loadout of the class */
    private List<Loadout> loadouts;

    /**
     * Constructor
     * @param json the json JObject containing the :
     *      - name
     *      - sprite
     *      - modules
     */
    public Class(JObject json, ClassType type)
    {
        // loadClasses sorts the filenames first, so classes are built, and get their ids, in a
        // fixed order.
        id = Util.classFreshId();
        this.type = type;
        uniqueName = (string)json["uniqueName"];
        name = (string)json["name"];
        sprite = (int)json["sprite"];
        // Countries are 1-based in the JSON: country 1 is index 0.
        country = GameController.getCountries()[((int)json["country"]) - 1];
        //Getting modulesPlacements
        modulesPlacements = new List<ModulePlacement>();
        foreach (JToken moduleJson in json["modules"])
        {
            JObject jo = ((JObject)moduleJson);
            string name = (string)jo["name"];
            float angle = 0;
            JToken temp;
            if (jo.TryGetValue("angle", out temp))
            {
                // Angles are read in degrees and stored in radians, so 90 becomes about 1.571.
                angle = Mathf.PI / 180 * (float)jo["angle"];
            }
            // Missing coordinates default to 0. The JSON "z" is stored as the height.
            float x = 0;
            float y = 0;
            float height = 0;
            if (jo.TryGetValue("x", out temp))
            {
                x = (float)jo["x"];
            }
            if (jo.TryGetValue("y", out temp))
            {
                y = (float)jo["y"];
            }
            if (jo.TryGetValue("z", out temp))
            {
                height = (float)jo["z"];
            }
            // -1 means the placement has no twin.
            int twin = -1;
            if (jo.TryGetValue("twin", out temp))
            {
                twin = (int)jo["twin"];
            }

            // An unknown module is only logged; the placement is still added with whatever the
            // lookup returns.
            if (GameController.moduleFromUniqueName(name) == null)
            {
                Debug.LogError("Uknown module " + name);
            }
            this.modulesPlacements.Add(new ModulePlacement(GameController.moduleFromUniqueName(name), angle, new Vector(x, y, height), twin));
        }

        JToken j;
        missilesAutoDef = new List<Class>();
        if (json.TryGetValue("missileAutoDef", out j)) {
            foreach (JToken moduleJson in json["missileAutoDef"])
            {
                string name = (string)moduleJson;
                missilesAutoDef.Add(GameController.classFromUniqueName(name));
            }
        }

        missilesStrike = new List<Class>();
        if (json.TryGetValue("missileStrike", out j))
        {
            foreach (JToken moduleJson in json["missileStrike"])
            {
                string name = (string)moduleJson;
                missilesStrike.Add(GameController.classFromUniqueName(name));
            }
        }

        launchedClasses = new List<Class>();
        if (json.TryGetValue("launchedClasses", out j))
        {
            foreach (JToken moduleJson in json["launchedClasses"])
            {
                string name = (string)moduleJson;
                launchedClasses.Add(GameController.classFromUniqueName(name));
            }
        }

        modulesUI = new List<ModuleUI>();
        if (json.TryGetValue("modulesGrid", out j))
        {

            foreach (JToken moduleUIJson in json["modulesGrid"])
            {
                JObject uiJO = (JObject)moduleUIJson;
                string header = "";
                if (uiJO.TryGetValue("header", out j))
                {
                    header = (string)uiJO["header"];
                }
                string description = "";
                if (uiJO.TryGetValue("description", out j))
                {
                    description = (string)uiJO["description"];
                }
                List<string> monitored = new List<string>();
                // monitoredModules is required. Unlike header and description, it has no fallback.
                foreach (JToken uniqueName in uiJO["monitoredModules"]) {
                    monitored.Add((string)uniqueName);
                }
                // y is negated when stored, so a JSON y of 30 becomes -30.
                modulesUI.Add(new ModuleUI((string)uiJO["name"], header, description, (int)uiJO["x"], -(int)uiJO["y"], (int)uiJO["width"], (int)uiJO["height"], (int)uiJO["tab"], monitored));
            }
        }

        loadouts = new List<Loadout>();
        // The empty loadout is always at index 0. The index lookups and the fallback of
        // getIndexFromLoadout rely on this.
        loadouts.Add(Loadout.empty());
        if (json.TryGetValue("loadouts", out j))
        {
            foreach (JToken moduleJson in json["loadouts"])
            {
                JObject loadJO = (JObject)moduleJson;
                Loadout load = new Loadout((string)loadJO["name"]);
                foreach (JToken singleAmmoToken in loadJO["ammo"])
                {
                    JObject singleAmmo = (JObject)singleAmmoToken;
                    load.addAmmo(GameController.classFromUniqueName((string)singleAmmo["class"]), (int)singleAmmo["count"]);
                }
                loadouts.Add(load);
            }
        }
        // The scale defaults to 1 when the JSON gives none.
        silhouetteScale = 1;
        if (json.TryGetValue("silhouetteScale", out j))
        {
            silhouetteScale = (float)json["silhouetteScale"];
        }
        // The silhouette is looked up by unique name and is null if no such sprite exists.
        silhouette = Resources.Load("Sprites/Classes/Silouhettes/" + getUniqueName(), typeof(Sprite)) as Sprite;
    }

    public int getID()
    {
        return id;
    }

    public string getUniqueName()
    {
        return uniqueName;
    }

    /**
     * Gets the name
     * @return name
     */
    public string getName()
    {
        return name;
    }

    /**
     * Gets the texture in display
     * @return the texture
     */
    public Sprite getSprite(Visibility visibility, Relation relation, bool isStacked, bool differentRelations)
    {
        return GameController.getSprite(sprite, visibility, relation, isStacked, differentRelations);
    }

    public Sprite getSelection(Visibility visibility, Relation relation)
    {
        return GameController.getSelection(sprite, visibility, relation);
    }

    public Country getCountry()
    {
        return country;
    }

    /**
     * Gets the modulesPlacements
     * @return modulesPlacements
     */
    public List<ModulePlacement> getModulePlacements()
    {
        return modulesPlacements;
    }

    /**
     * Gets the GUI of the modules
     * @return modulesUI
     */
    public List<ModuleUI> getModulesUI()
    {
        return modulesUI;
    }

    public ClassType getClassType()
    {
        return type;
    }

    public PathConstraints getPathConstraints()
    {
        // Missiles and helicopters both path through the air. Any type not listed paths as Sea.
        switch (type)
        {
            case ClassType.Sea:
                return new PathConstraints(Constraint.Sea);
            case ClassType.Missile:
                return new PathConstraints(Constraint.Air);
            case ClassType.Helicopter:
                return new PathConstraints(Constraint.Air);
            case ClassType.Land:
                return new PathConstraints(Constraint.Land);
            default:
                return new PathConstraints(Constraint.Sea);

        }
    }

    /**
     * Checks if the guidance of the class can hit another type of class
     * @param type the type of class to hit
     * @return true if it can
     */
    public bool canHit(ClassType type)
    {
        // Only the first guidance module is consulted. A class without one can hit nothing.
        foreach (ModulePlacement p in modulesPlacements)
        {
            if (p.module is GuidanceModule)
            {
                return ((GuidanceModule)p.module).canHit(type);
            }
        }
        return false;
    }

    /**
     * Gets the distance at which the track radar of a class is on
     * @return the distance
     */
    public float getDistanceRadarOn()
    {
        foreach (ModulePlacement p in modulesPlacements)
        {
            if (p.module is GuidanceModule)
            {
                return ((GuidanceModule)p.module).getDistanceRadarOn();
            }
        }
        // Without a guidance module the radar counts as never switching on.
        return float.MaxValue;
    }

    /**
     * If the class uses missiles, does it need missile control to be hit?
     * @return true if it does
     */
    public bool needsMissileControl()
    {
        foreach (ModulePlacement p in modulesPlacements)
        {
            if (p.module is GuidanceModule)
            {
                return ((GuidanceModule)p.module).getNeedsMissileControl();
            }
        }
        return false;
    }

    public bool needsIlluminatedTarget()
    {
        foreach (ModulePlacement p in modulesPlacements)
        {
            if (p.module is GuidanceModule)
            {
                return ((GuidanceModule)p.module).getNeedsTargetIlluminated();
            }
        }
        return false;
    }

    /**
     * Checks if the class can be guided by GPS
     * @return true if it can
     */
    public bool hasGPSGuidance()
    {
        foreach (ModulePlacement p in modulesPlacements)
        {
            if (p.module is GuidanceModule)
            {
                return ((GuidanceModule)p.module).hasGPSGuidance();
            }
        }
        return false;
    }

    /**
     * Gets the list of missile allowed for air defenses for this class
     * @return the list of allowed missiles
     */
    public List<Class> getMissileAutoDef()
    {
        return missilesAutoDef;
    }

    public List<Class> getMissilesStrike()
    {
        return missilesStrike;
    }

    public List<Class> getLaunchedClasses()
    {
        return launchedClasses;
    }
    
    
    public float getLaunchDistance()
    {
        foreach (ModulePlacement p in modulesPlacements) {
            if (p.module is CommandModule)
            {
                return ((CommandModule)p.module).getLaunchDistance();
            }
        }
        // A class without a command module launches at 1000.
        return 1000;
    }

    /// <summary>
    /// Range = max speed × total tank fuel / consumption at 1. For example, tanks of 200 and 300
    /// with speed 20 and consumption 5 give 20 × 500 / 5 = 2000.
    /// </summary>
    public float getOptimalRange()
    {
        float fTank = 0;
        foreach (ModulePlacement pl in modulesPlacements)
        {
            if (pl.module is FuelTankModule)
            {
                fTank += ((FuelTankModule)pl.module).getFuelQuantity();
            }
        }
        float fOut = 0;
        float speed = 0;
        foreach (ModulePlacement pl in modulesPlacements)
        {
            if (pl.module is EngineModule)
            {
                // With several engines, the last one in the list sets both the consumption and the
                // speed.
                fOut = ((EngineModule)pl.module).getFuelConsumption(1);
                GraphParams gp = new GraphParams();
                speed = ((EngineModule)pl.module).getMaxSpeed(gp);
            }
        }
        // Zero consumption is treated as unlimited range rather than dividing by zero.
        if (fOut == 0)
        {
            return float.MaxValue;
        }
        return (speed * fTank)/(fOut);
    }

    /**
     * Return the loadout class of name name
     * @return the loadout, null if not found
     */
    public Loadout getLoadout(string name)
    {
        foreach (Loadout loadout in loadouts)
        {
            // The match ignores case and the first match wins.
            if (loadout.getName().ToLower() == name.ToLower())
            {
                return loadout;
            }
        }
        return null;
    }

    /**
     * Return the loadout class at the index index
     * @return the loadout, null if not found
     */
    public Loadout getLoadout(int index)
    {
        // Any index outside the list, negative included, returns null.
        int i = 0;
        foreach (Loadout loadout in loadouts)
        {
            if (i == index)
            {
                return loadout;
            }
            i++;    
        }
        return null;
    }

    /**
     * Gets the index associated to a particular loadout, used for the dropdown list
     * @param loadout the loadout
     * @return the index
     */
    public int getIndexFromLoadout(Loadout loadout)
    {
        int i = 0;
        foreach (Loadout iLoadout in loadouts)
        {
            // Loadouts are compared by reference. An unknown loadout maps to 0, the empty loadout.
            if (iLoadout == loadout)
            {
                return i;
            }
            i++;
        }
        return 0;
    }

    /**
     * Gets the loadouts of the class
     * @return the list of loadouts
     */
    public List<Loadout> getLoadouts()
    {
        return loadouts;
    }

    public Sprite getSilhouette()
    {
        return silhouette;
    }

    public float getSilhouetteScale()
    {
        return silhouetteScale;
    }

    /**
     * Reads a json file containing a class
     * @return the json object
     */
    public static JObject jsonFromFile(string jsonPath)
    {
        //Reading the json file
        using StreamReader file = File.OpenText(jsonPath);
        // The using declaration closes the file when the method returns.
        return (JObject)JToken.ReadFrom(new JsonTextReader(file));
    }

    /**
     * Converts a list of json files to a a 
     * list of C# objects
     * @return the list of class objects
     */
    public static Class[] loadClasses(string[] filenames, ClassType type)
    {
        // This sorts the caller's array in place.
        Array.Sort(filenames);
        Class[] classes = new Class[filenames.Length];
        for (int i = 0; i < filenames.Length; i++)
        {
            // One malformed file throws and stops the whole load.
            classes[i] = new Class(Class.jsonFromFile(filenames[i]), type);
        }
        return classes;
    }
}
