/*
 * Launcher template read from JSON: the names of launchable classes, the launch waiting time and
 * the launching technique. The names are kept as strings until updateClasses resolves them through
 * GameController, so canLaunch and canStore return false for every class before that call.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

public class LauncherModule : ContainerModule {
	/// <summary>
	/// Raw unique names from the canLaunch array, kept for updateClasses.
	/// </summary>
	private List<string> temporaryCanLaunch;
	private List<Class> launchable;
	private float launchWaitingTime;
	private LaunchingTechnique technique;
	public LauncherModule(JObject json) : base(json)
	{
		temporaryCanLaunch = new List<string>();
		launchable = new List<Class>();
		foreach(JToken j in json["canLaunch"])
		{
			temporaryCanLaunch.Add((string)j);
		}
		launchWaitingTime = (float)json["launchWaitingTime"];
		// Read as it is, without the -1 shift applied to the other enum codes in these modules.
		technique = (LaunchingTechnique)(int)json["launchingTechnique"];
        icon = UnityEngine.Resources.Load("Sprites/Modules/Icons/Launchers/" + getUniqueName(), typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
        silhouette = UnityEngine.Resources.Load("Sprites/Modules/Silhouettes/Launchers/" + getUniqueName(), typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
    }

	public float getWaitingTime()
	{
		return launchWaitingTime;
	}

	public LaunchingTechnique getLaunchingTechnique()
	{
		return technique;
	}

    public override bool canStore(Class unitClass)
    {
        return canLaunch(unitClass);
    }

    public bool canLaunch(Class unitClass) {
        return launchable.Contains(unitClass);
    }

    public static LauncherModule[] loadModules(string[] filenames)
	{
		System.Array.Sort(filenames);
		LauncherModule[] ret = new LauncherModule[filenames.Length];
		for(int i=0;i<filenames.Length;i++) {
            ret[i] = new LauncherModule(jsonFromFile(filenames[i]));
		}
		return ret;
	}

    /// <summary>
    /// Needs the classes to be registered already. Each call appends the classes again, which does
    /// not change the results of Contains.
    /// </summary>
    public override void updateClasses()
    {
        foreach(string s in temporaryCanLaunch)
        {
            launchable.Add(GameController.classFromUniqueName(s));
        }
    }

    public override ModuleData getData(int parent, float angleOffset, Vector position)
    {
        return new LauncherModuleData(parent, this, position);
    }
}
