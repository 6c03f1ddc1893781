/*
 * Fuel tank template. It reads a 1-based fuel type code and a quantity in gallons from JSON, loads
 * its sprites, and creates a FuelTankModuleData that starts full.
 */
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

public class FuelTankModule : Module
{
	private FuelType fuelType;
	private float fuelQuantity; // gallon
	public FuelTankModule(JObject json) : base(json)
	{
		fuelType = (FuelType)((int)json["fuelType"]-1);
		fuelQuantity = (float)json["fuelQuantity"];
        icon = Resources.Load("Sprites/Modules/Icons/FuelTanks/" + getUniqueName(), typeof(Sprite)) as Sprite;
        silhouette = Resources.Load("Sprites/Modules/Silhouettes/FuelTanks/" + getUniqueName(), typeof(Sprite)) as Sprite;
    }

	public float getFuelQuantity()
	{
		return fuelQuantity;
	}

	public FuelType getFuelType()
	{
		return fuelType;
	}

	/// <summary>
	/// Sorts the caller's array in place, then builds one template per file.
	/// </summary>
	public static FuelTankModule[] loadModules(string[] filenames)
	{
		Array.Sort(filenames);
		FuelTankModule[] ret = new FuelTankModule[filenames.Length];
		for(int i=0;i<filenames.Length;i++) {
			ret[i] = new FuelTankModule(jsonFromFile(filenames[i]));
		}
		return ret;
	}

    /// <summary>
    /// Fuel tanks are reported as never disabled.
    /// </summary>
    public override bool canBeDisabled()
    {
        return false;
    }

    public override void updateClasses()
    {
    }

    public override ModuleData getData(int parent, float angleOffset, Vector position)
    {
        return new FuelTankModuleData(parent, this, position);
    }
}
