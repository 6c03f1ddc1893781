/*
 * Template for a target illuminator mounted at an angle. It reads from JSON how many missiles it
 * can illuminate at once, loads its sprites, and creates an IlluminatorModuleData that counts used
 * slots against this number.
 */
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

public class IlluminatorModule : AngularModule
{
    private int slots;
    public IlluminatorModule(JObject json) : base(json)
    {
        // Maximum number of targets at once; getRemainingSlots subtracts the current set size from
        // it.
        slots = (int)json["slots"];
        icon = Resources.Load("Sprites/Modules/Icons/Illuminators/" + getUniqueName(), typeof(Sprite)) as Sprite;
        silhouette = Resources.Load("Sprites/Modules/Silhouettes/Illuminators/" + getUniqueName(), typeof(Sprite)) as Sprite;
    }

    public int getSlots()
    {
        return slots;
    }

    public static IlluminatorModule[] loadModules(string[] filenames)
    {
        Array.Sort(filenames);
        IlluminatorModule[] ret = new IlluminatorModule[filenames.Length];
        for (int i = 0; i < filenames.Length; i++)
        {
            ret[i] = new IlluminatorModule(jsonFromFile(filenames[i]));
        }

        return ret;
    }

    public override void updateClasses()
    {
    }

    public override ModuleData getData(int parent, float angleOffset, Vector position)
    {
        return new IlluminatorModuleData(parent, this, angleOffset, position);
    }
}
