/*
 * Template for a command module built from JSON. Optional keys fall back to defaults: launch
 * distance 1e4, steering and command both allowed, and an empty landing pattern. The landing
 * pattern is read from an array of objects with distance and altitude fields. getData ignores the
 * angle offset and creates a plain CommandModuleData.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;

public class CommandModule : Module
{
    private float launchDistance;
    private List<Tuple<float, float>> landingPattern; //first element is the distance of the point from which the command module is, the second is the altitude
    private bool canSteer;
    private bool canCommand;
    public CommandModule(JObject json) : base(json)
    {
        JToken temp;
        if (json.TryGetValue("launchDistance", out temp)) // for retro-compatibility
        {
            launchDistance = (float)json["launchDistance"];
        }
        else
        {
            launchDistance = 1e4f;
        }
        landingPattern = new List<Tuple<float, float>>();
        // Each entry needs both distance and altitude. The order of the JSON array is kept.
        if (json.TryGetValue("landingPattern", out temp))
        {
            JObject pattern;
            foreach (JToken j in json["landingPattern"])
            {
                pattern = (JObject)j;
                landingPattern.Add(new Tuple<float, float>((float)pattern["distance"], (float)pattern["altitude"]));
            }
        }
        if (json.TryGetValue("canSteer", out temp)) // for retro-compatibility
        {
            canSteer = (bool)json["canSteer"];
        }
        else
        {
            canSteer = true;
        }
        if (json.TryGetValue("canCommand", out temp)) // for retro-compatibility
        {
            canCommand = (bool)json["canCommand"];
        }
        else
        {
            canCommand = true;
        }
        icon = Resources.Load("Sprites/Modules/Icons/Commands/" + getUniqueName(), typeof(Sprite)) as Sprite;
        silhouette = Resources.Load("Sprites/Modules/Silhouettes/Commands/" + getUniqueName(), typeof(Sprite)) as Sprite;
    }

    public bool getCanSteer() {
        return canSteer;
    }

    public bool getCanCommand() {
        return canCommand;
    }

    public float getLaunchDistance()
    {
        return launchDistance;
    }

    /// <summary>
    /// Returns the stored list itself, so changes made by callers are seen by this template.
    /// </summary>
    public List<Tuple<float, float>> getLandingPattern()
    {
        return landingPattern;
    }

    /// <summary>
    /// Sorts the given array in place before loading, so the results follow filename order.
    /// </summary>
    public static CommandModule[] loadModules(string[] filenames)
    {
        System.Array.Sort(filenames);
        CommandModule[] ret = new CommandModule[filenames.Length];
        for (int i = 0; i < filenames.Length; i++)
        {
            ret[i] = new CommandModule(jsonFromFile(filenames[i]));
        }
        return ret;
    }
    /// <summary>
    /// Command modules are reported as never disabled.
    /// </summary>
    public override bool canBeDisabled()
    {
        return false;
    }

    public override void updateClasses()
    {
    }

    public override ModuleData getData(int parent, float angleOffset, Vector position)
    {
        return new CommandModuleData(parent, this, position);
    }
}
