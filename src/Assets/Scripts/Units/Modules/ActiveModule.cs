/*
 * Builds an active detection module template from JSON: the listed class types go into a set that
 * canDetect checks, and sprites are loaded by unique name. loadModules makes one template per
 * file, and getData creates the per-instance ActiveModuleData.
 */
using System;
using UnityEngine;
using Newtonsoft.Json.Linq;

//Classe qui contient les informations sur le module
//C'est toujours accompagné par un moduleData qui lui contient les info sur l'instance du module

public class ActiveModule : DetectionModule
{
    private Set<ClassType> detectable;

    public ActiveModule(JObject json) : base(json)
    {
        detectable = new Set<ClassType>();
        foreach (JToken token in json["canDetect"])
        {
            // JSON values are one-based: a value of 1 becomes ClassType 0.
            detectable.add((ClassType)((int)token - 1));
        }
        // The "as Sprite" cast leaves the field null when nothing usable is found at that path.
        icon = Resources.Load("Sprites/Modules/Icons/Active/" + getUniqueName(), typeof(Sprite)) as Sprite;
        silhouette = Resources.Load("Sprites/Modules/Silhouettes/Active/" + getUniqueName(), typeof(Sprite)) as Sprite;
    }

    public override bool canDetect(ClassType type)
    {
        return detectable.contains(type);
    }

    public static ActiveModule[] loadModules(string[] filenames)
    {
        // Sorting happens in place on the caller's array, so result order follows the sorted
        // names.
        Array.Sort(filenames);
        ActiveModule[] result = new ActiveModule[filenames.Length];
        for (int i = 0; i < filenames.Length; i++)
        {
            result[i] = new ActiveModule(Module.jsonFromFile(filenames[i]));
        }
        return result;
    }

    public override void updateClasses()
    {
    }

    public override ModuleData getData(int parent, float angleOffset, Vector position) {
        return new ActiveModuleData(parent, this, angleOffset, position);
    }
}
