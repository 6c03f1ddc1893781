using UnityEngine;
using System;
using Newtonsoft.Json.Linq;

/// <summary>
/// Module type that guides missiles in flight. Its only extra JSON value is the slot count.
/// </summary>
public class MissileControlModule : AngularModule
{
	private int slots; // number of missile that can be controlled simultaneously

	public MissileControlModule (JObject json) : base (json)
	{
		// A missing or non-integer "slots" key makes this cast throw. The value caps
		// getRemainingSlots in the data object.
		slots = (int)json ["slots"];

		// Load images
		icon = Resources.Load("Sprites/Modules/Icons/MissileControl/" + getUniqueName(), typeof(Sprite)) as Sprite;
		silhouette = Resources.Load("Sprites/Modules/Silhouettes/MissileControl/" + getUniqueName(), typeof(Sprite)) as Sprite;
	}

	public int getSlots()
	{
		return slots;
	}

	/**
	 * Returns an array of every missile control module in the game
	 */
	public static MissileControlModule[] loadModules (string[] filenames)
	{
		// Sort to avoid potential problems
		Array.Sort (filenames);

		// Array.Sort above reorders the caller's array in place, so the result follows file name
		// order.
		MissileControlModule[] modules = new MissileControlModule[filenames.Length];

		for (int i = 0; i < filenames.Length; i++) {
			modules [i] = new MissileControlModule (jsonFromFile(filenames [i]));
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
		return new MissileControlModuleData(parent, this, angleOffset, position);
	}
}
