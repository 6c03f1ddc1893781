/*
 * Storage container template that accepts any unit class. Each module is read from one JSON file
 * with sprites from the Storage folders, modules are built in sorted filename order, and getData
 * creates a StorageModuleData.
 */
using System;
using UnityEngine;
using Newtonsoft.Json.Linq;

public class StorageModule : ContainerModule
{
	public StorageModule (JObject json) : base (json)
	{
		// Load images
		icon = Resources.Load("Sprites/Modules/Icons/Storage/" + getUniqueName(), typeof(Sprite)) as Sprite;
		silhouette = Resources.Load("Sprites/Modules/Silhouettes/Storage/" + getUniqueName(), typeof(Sprite)) as Sprite;
	}
	
	override
	public bool canStore(Class unitClass)
	{
		// Any class is accepted, whatever its type.
		return true;
	}
	
	/**
	 * Returns an array of every storage module in the game
	 */
	public static StorageModule[] loadModules (string[] filenames)
	{
		// Sort to avoid potential problems
		Array.Sort (filenames);
		
		StorageModule[] modules = new StorageModule[filenames.Length];
		
		for (int i = 0; i < filenames.Length; i++) {
			modules [i] = new StorageModule (jsonFromFile(filenames [i]));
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
		// angleOffset is not passed on; the data object takes only parent, template and position.
		return new StorageModuleData(parent, this, position);
	}
}
