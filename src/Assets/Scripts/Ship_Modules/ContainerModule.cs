/*
 * Base template for modules that hold units. It reads a loading time, 1 second by default, and
 * whether ammunition can be loaded, false by default, from JSON. Subclasses decide which classes
 * can be stored.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

public abstract class ContainerModule : Module
{
	private float loadWaitingTime; // in seconds
    private bool loadAmmo;

    /// <summary>
    /// Subclasses answer which unit classes this container accepts.
    /// </summary>
    public abstract bool canStore(Class unitClass);

    public ContainerModule(JObject json) : base(json)
	{
        JToken temp;
        if (json.TryGetValue("loadingTime", out temp)) // for retro-compatibility
        {
            loadWaitingTime = (float)json["loadingTime"];
        }
        else
        {
            loadWaitingTime = 1f;
        }
        if (json.TryGetValue("canLoadAmmo", out temp)) // for retro-compatibility
        {
            loadAmmo = (bool)json["canLoadAmmo"];
        }
        else
        {
            loadAmmo = false;
        }
    }

    public bool canLoadAmmo()
    {
        return loadAmmo;
    }

    public float getLoadWaitingTime()
	{
		return loadWaitingTime;
	}
}
