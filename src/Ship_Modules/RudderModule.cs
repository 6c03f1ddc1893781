/*
 * Template for rudder modules, read from one JSON file each with the common Module fields and
 * sprites from the Rudders folders. loadModules builds them in sorted filename order, and getData
 * creates a RudderModuleData.
 */
using System;
using UnityEngine;
using Newtonsoft.Json.Linq;

public class RudderModule : Module
{
	public RudderModule (JObject json) : base (json)
	{
		// Load images
		icon = Resources.Load("Sprites/Modules/Icons/Rudders/" + getUniqueName(), typeof(Sprite)) as Sprite;
		silhouette = Resources.Load("Sprites/Modules/Silhouettes/Rudders/" + getUniqueName(), typeof(Sprite)) as Sprite;
	}

	/**
	 * Returns an array of every rudder module in the game
	 */
	public static RudderModule[] loadModules (string[] filenames)
	{
		// Sort to avoid potential problems
		Array.Sort (filenames);
		
		RudderModule[] modules = new RudderModule[filenames.Length];
		
		for (int i = 0; i < filenames.Length; i++) {
			modules [i] = new RudderModule (jsonFromFile(filenames [i]));
		}
		
		return modules;
	}

	override
	public void updateClasses()
	{

	}

	override
	public ModuleData getData(int parent, float angleOffset, Vector position)
	{
		// Only the parent id, template and position are kept; angleOffset is not passed on.
		return new RudderModuleData(parent, this, position);
	}
}
