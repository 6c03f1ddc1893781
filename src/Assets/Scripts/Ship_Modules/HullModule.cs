/*
 * Hull template. It loads only its sprites by unique name, is reported as never disabled, and
 * creates a plain HullModuleData for each unit.
 */
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

public class HullModule : Module
{
    public HullModule(JObject json) : base(json)
    {
        icon = Resources.Load("Sprites/Modules/Icons/Hulls/" + getUniqueName(), typeof(Sprite)) as Sprite;
        silhouette = Resources.Load("Sprites/Modules/Silhouettes/Hulls/" + getUniqueName(), typeof(Sprite)) as Sprite;
    }
    /// <summary>
    /// Sorts the caller's array in place, so the templates come back in filename order.
    /// </summary>
    public static HullModule[] loadModules(string[] filenames)
    {
        Array.Sort(filenames);
        HullModule[] ret = new HullModule[filenames.Length];
        for (int i = 0; i < filenames.Length; i++)
        {
            ret[i] = new HullModule(jsonFromFile(filenames[i]));
        }
        return ret;
    }

    public override bool canBeDisabled()
    {
        return false;
    }

    public override void updateClasses()
    {
    }

    public override ModuleData getData(int parent, float angleOffset, Vector position)
    {
        return new HullModuleData(parent, this, position);
    }
}
