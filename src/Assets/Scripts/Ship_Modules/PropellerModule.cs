/*
 * Template for propeller modules, read from one JSON file each with the common Module fields and
 * sprites from the Propellers folders. loadModules sorts the filenames in place and builds modules
 * in that order. getData creates a PropellerModuleData holding the parent id and position.
 */
using System;
using UnityEngine;
using Newtonsoft.Json.Linq;

public class PropellerModule : Module
{
	public PropellerModule (JObject json) : base (json)
	{
		// Load images
		icon = Resources.Load("Sprites/Modules/Icons/Propellers/" + getUniqueName(), typeof(Sprite)) as Sprite;
		silhouette = Resources.Load("Sprites/Modules/Silhouettes/Propellers/" + getUniqueName(), typeof(Sprite)) as Sprite;
	}



	/**
	 * Returns an array of every propeller module in the game
	 */
	public static PropellerModule[] loadModules (string[] filenames)
	{
		// Sort to avoid potential problems
		Array.Sort (filenames);
		
		PropellerModule[] modules = new PropellerModule[filenames.Length];
		
		for (int i = 0; i < filenames.Length; i++) {
			modules [i] = new PropellerModule (jsonFromFile (filenames [i]));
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
		// The data object takes no angle, so angleOffset is not passed on.
		return new PropellerModuleData (parent, this, position);
	}
}
