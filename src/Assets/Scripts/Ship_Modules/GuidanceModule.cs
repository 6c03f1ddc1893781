/*
 * Missile guidance template read from JSON: the animation technique, the class types it can home
 * on, a failure probability, and optional settings for radar distance, missile control, target
 * illumination and GPS guidance. When older files lack the optional keys, the flags default to
 * false and the radar distance defaults to float.MaxValue. Enum codes in the file are 1-based and
 * shifted down by one.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;

public class GuidanceModule : Module {
	private MissileTechnique technique; // for playing animations
	private List<ClassType> listCanHit; // the guidance needs to know what class it can guide to
    private float failProbability; // probability that the guidance criterions it needs are not up at the launch
    private float distanceRadarOn; // when the target is away, the energy used to illuminate the target is used to drive the speed of the engine instead
    private bool needsMissileControl;
    private bool needsTargetIlluminated;
    private bool GPSGuidance;
    public GuidanceModule(JObject json) : base(json)
	{
		technique = (MissileTechnique)(((int)json["missileTechnique"])-1);
		listCanHit = new List<ClassType>();
		// Each entry is a 1-based ClassType code.
		foreach(JToken j in json["canHit"])
		{
			listCanHit.Add((ClassType)((int)j-1));
		}
		failProbability = (float)json["failProbability"];
        JToken temp;
        if (json.TryGetValue("distanceRadarOn", out temp)) // for retro-compatibility
        {
            distanceRadarOn = (float)json["distanceRadarOn"];
        }
        else
        {
            // Defaults to the largest float, so any finite distance falls below it.
            distanceRadarOn = float.MaxValue;
        }
        if (json.TryGetValue("needsMissileControl", out temp)) // for retro-compatibility
        {
            needsMissileControl = (bool)json["needsMissileControl"];
        }
        else
        {
            needsMissileControl = false;
        }
        if (json.TryGetValue("needsTargetIlluminated", out temp)) // for retro-compatibility
        {
            needsTargetIlluminated = (bool)json["needsTargetIlluminated"];
        }
        else
        {
            needsTargetIlluminated = false;
        }
        if (json.TryGetValue("hasGPSGuidance", out temp)) // for retro-compatibility
        {
            GPSGuidance = (bool)json["hasGPSGuidance"];
        }
        else
        {
            GPSGuidance = false;
        }
        icon = Resources.Load("Sprites/Modules/Icons/Guidance/" + getUniqueName(), typeof(Sprite)) as Sprite;
        silhouette = Resources.Load("Sprites/Modules/Silhouettes/Guidance/" + getUniqueName(), typeof(Sprite)) as Sprite;
    }

	public MissileTechnique getMissileTechnique()
	{
		return technique;
	}

	public bool canHit(ClassType classType)
	{
		return listCanHit.Contains(classType);
	}

	/// <summary>
	/// Converts the per-unit-time failure chance into the chance of at least one failure over
	/// delta: 1 - (1 - p)^delta. With p = 0.1, a delta of 0.5 gives about 0.051 and a delta of 2
	/// gives 0.19.
	/// </summary>
	public float getFailProbability(float delta)
    {
        return 1-Mathf.Pow(1f - failProbability, delta);
    }

    public float getDistanceRadarOn()
    {
        return distanceRadarOn;
    }

    public bool getNeedsMissileControl()
    {
        return needsMissileControl;
    }

    public bool getNeedsTargetIlluminated() {
        return needsTargetIlluminated;
    }

    public bool hasGPSGuidance() {
        return GPSGuidance;
    }

    public static GuidanceModule[] loadModules(string[] filenames)
	{
		System.Array.Sort(filenames);
		GuidanceModule[] ret = new GuidanceModule[filenames.Length];
		for(int i=0;i<filenames.Length;i++) {
            ret[i] = new GuidanceModule(jsonFromFile(filenames[i]));
		}
		return ret;
	}

    public override void updateClasses()
    {
    }

    public override ModuleData getData(int parent, float angleOffset, Vector position)
    {
        return new GuidanceModuleData(parent, this, position);
    }
}
