/*
 * Template for a passive detection module, which the code treats as able to detect every class
 * type. loadModules builds one module per JSON file in sorted filename order, and getData creates
 * a PasssiveModuleData that keeps the angle offset and position.
 */
using System;
using UnityEngine;
using Newtonsoft.Json.Linq;

/**
 * Does not actually exist. Dummy module for average scanoramas.
 */
public class PasssiveModule : DetectionModule
{
	public PasssiveModule (JObject json) : base (json)
	{
		// Load images
		icon = Resources.Load("Sprites/Modules/Icons/Passive/" + getUniqueName(), typeof(Sprite)) as Sprite;
		silhouette = Resources.Load("Sprites/Modules/Silhouettes/Passive/" + getUniqueName(), typeof(Sprite)) as Sprite;
	}

	override
	public bool canDetect (ClassType type)
	{
		// Every class type counts as detectable.
		return true;
	}
	
	public static PasssiveModule[] loadModules (string[] filenames)
	{
		// Sort to avoid potential problems
		Array.Sort (filenames);
		
		// The sort above works in place, so the caller's filenames array is reordered too.
		PasssiveModule[] modules = new PasssiveModule[filenames.Length];
		
		for (int i = 0; i < filenames.Length; i++) {
			modules [i] = new PasssiveModule (jsonFromFile(filenames [i]));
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
		return new PasssiveModuleData(parent, this, angleOffset, position);
	}
}
