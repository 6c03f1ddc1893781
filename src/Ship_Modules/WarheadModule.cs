using System;
using UnityEngine;
using Newtonsoft.Json.Linq;

public class WarheadModule : Module
{
	private float damage; // Damage delt just on impact
	private float zone; // Damage delt in a zone

	public WarheadModule (JObject json) : base (json)
	{
		// Both keys are required. A missing one makes the float cast throw.
		damage = (float)json ["damage"];
		zone = (float)json ["zone"];

		// Load images
		icon = Resources.Load("Sprites/Modules/Icons/Warheads/" + getUniqueName(), typeof(Sprite)) as Sprite;
		silhouette = Resources.Load("Sprites/Modules/Silhouettes/Warheads/" + getUniqueName(), typeof(Sprite)) as Sprite;
	}

	public float getDamage ()
	{
		return damage;
	}
	
	/**
	 * Returns an array of every warhead module in the game
	 */
	public static WarheadModule[] loadModules (string[] filenames)
	{
		// Sort to avoid potential problems
		Array.Sort (filenames);
		
		// Array.Sort reorders the caller's array in place, so results follow file name order.
		WarheadModule[] modules = new WarheadModule[filenames.Length];
		
		for (int i = 0; i < filenames.Length; i++) {
			modules [i] = new WarheadModule (jsonFromFile(filenames [i]));
		}
		
		return modules;
	}

	override
	public void updateClasses()
	{

	}

	/// <summary>
	/// angleOffset is dropped because warhead data takes no angle.
	/// </summary>
	override
	public ModuleData getData(int parent, float angleOffset, Vector position)
	{
		return new WarheadModuleData(parent, this, position);
	}
}
