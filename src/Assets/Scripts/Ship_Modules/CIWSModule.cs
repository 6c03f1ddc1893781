/*
 * Template for a close-in weapon read from a JSON object: magazine size, fire rate, damage per
 * round, round speed and per-round hit chance. It also loads icon and silhouette sprites by unique
 * name. loadModules builds one template per file, and getData creates the per-unit CIWSModuleData
 * that uses these values while firing.
 */
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

public class CIWSModule : AngularModule
{
	private int ammo;
	private int roundPerSec;
	private float damagePerRound;
	private float roundSpeed;
	private float hitProbability;

	public CIWSModule(JObject json) : base(json)
	{
		ammo = (int)json["ammo"];
		roundPerSec = (int)json["roundPerSec"];
		damagePerRound = (float)json["damagePerRound"];
		roundSpeed = (float)json["roundSpeed"];
		hitProbability = (float)json["hitProbability"];
        icon = Resources.Load("Sprites/Modules/Icons/CIWS/" + getUniqueName(), typeof(Sprite)) as Sprite;
        silhouette = Resources.Load("Sprites/Modules/Silhouettes/CIWS/" + getUniqueName(), typeof(Sprite)) as Sprite;
    }

	public int getMaxAmmo()
	{
		return ammo;
	}

	public int getRoundPerSec()
	{
		return roundPerSec;
	}

	public float getDamagePerRound()
	{
		return damagePerRound;
	}

	public float getRoundSpeed()
	{
		return roundSpeed;
	}

	public float getHitProbability()
	{
		return hitProbability;
	}

	/// <summary>
	/// Sorts the caller's array in place, so the templates come back in filename order.
	/// </summary>
	public static CIWSModule[] loadModules(string[] filenames)
	{
		Array.Sort(filenames);
		CIWSModule[] ret = new CIWSModule[filenames.Length];
		for(int i=0;i<filenames.Length;i++) {
            ret[i] = new CIWSModule(jsonFromFile(filenames[i]));
		}
		return ret;
	}
    /// <summary>
    /// This module type has no class names to resolve.
    /// </summary>
    public override void updateClasses()
    {
    }

    public override ModuleData getData(int parent, float angleOffset, Vector position)
    {
        return new CIWSModuleData(parent, this, angleOffset, position);
    }
}
