/*
 * Engine template read from JSON. The required keys are max speed, acceleration, angular speed,
 * the speedDistanceTarget graph, fuel type and consumption. Missing optional keys default to zero,
 * and a missing consumption increase defaults to linear. Angles are given in degrees and stored in
 * radians, and enum codes in the file start at 1, which is why they are shifted by -1. getMaxSpeed
 * scales max speed by the graph, and getFuelConsumption scales consumption by a speed ratio.
 */
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

public class EngineModule : Module
{
	private float minSpeed; // knots
	private float maxSpeed; // knots
	private float acceleration; // knots.s^(-1)
    /// <summary>
    /// Multiplier applied to maxSpeed as a function of the distance to the target; it is evaluated
    /// in getMaxSpeed.
    /// </summary>
    private Graph speedDistanceTarget;
    private float angularSpeed;
    private float verticalAngleRange;
	private float cruiseAltitude;
	private float minAltitude; 	// supposing that the engine elevator is at maximum, at which altitude
	private float maxAltitude;	// is the speed when cruising = 0 ; then below the engine cannot maintain itself
	private FuelType fuelType;
	private float fuelConsumption; // gallons.s^(-1)
    private ConsumptionIncrease consumptionIncrease;

	public EngineModule(JObject json) : base(json)
	{
		maxSpeed = (float)json["maxSpeed"];
		acceleration = (float)json["acceleration"];
		angularSpeed = Mathf.Deg2Rad * (float)json["angularSpeed"];
        JToken temp;
        if (json.TryGetValue("minSpeed", out temp)) // for retro-compatibility
        {
            minSpeed = (float)json["minSpeed"];
        }
        else
        {
            minSpeed = 0;
        }
        speedDistanceTarget = new Graph(json, "speedDistanceTarget");
        if (json.TryGetValue("cruiseAltitude", out temp)) // for retro-compatibility
        {
            cruiseAltitude = (float)json["cruiseAltitude"];
        }
        else
        {
            cruiseAltitude = 0;
        }
        if (json.TryGetValue("minAltitude", out temp)) // for retro-compatibility
        {
            minAltitude = (float)json["minAltitude"];
        }
        else
        {
            minAltitude = 0;
        }
        if (json.TryGetValue("maxAltitude", out temp)) // for retro-compatibility
        {
            maxAltitude = (float)json["maxAltitude"];
        }
        else
        {
            maxAltitude = 0;
        }
        if (json.TryGetValue("verticalAngleRange", out temp)) // for retro-compatibility
		{
            verticalAngleRange = Mathf.Deg2Rad * (float)json["verticalAngleRange"];
		}
		else
		{
			verticalAngleRange = 0;
		}
        // JSON codes are 1-based, so code 1 maps to the first FuelType value.
        fuelType = (FuelType)((int)json["fuelType"]-1);
		fuelConsumption = (float)json["fuelConsumption"];
        if (json.TryGetValue("consumptionIncrease", out temp)) // for retro-compatibility
        {
            consumptionIncrease = (ConsumptionIncrease)((int)json["consumptionIncrease"]-1);
        }
        else
        {
            consumptionIncrease = ConsumptionIncrease.Linear;
        }
        icon = Resources.Load("Sprites/Modules/Icons/Engines/" + getUniqueName(), typeof(Sprite)) as Sprite;
        silhouette = Resources.Load("Sprites/Modules/Silhouettes/Engines/" + getUniqueName(), typeof(Sprite)) as Sprite;
    }

	public static EngineModule[] loadModules(string[] filenames)
	{
		Array.Sort(filenames);
		EngineModule[] ret = new EngineModule[filenames.Length];
		for(int i=0;i<filenames.Length;i++) {
            ret[i] = new EngineModule(jsonFromFile(filenames[i]));
        }
		return ret;
	}

    /// <summary>
    /// Example: maxSpeed 30 and a graph value of 0.5 at the current distance give 15.
    /// </summary>
    public float getMaxSpeed(GraphParams param)
    {
        return maxSpeed * speedDistanceTarget.evaluate(param.distanceTarget);
    }

    public float getMinSpeed()
	{
		return minSpeed;
	}

	public float getAcceleration()
	{
		return acceleration;
	}

    public float getAngularSpeed()
    {
        return angularSpeed;
    }

    public float getVerticalAngleRange()
    {
        return verticalAngleRange;
    }

    public float getCruiseAltitude() {
        return cruiseAltitude;
    }

    public float getMinAltitude()
	{
		return minAltitude;
	}

	public float getMaxAltitude()
	{
		return maxAltitude;
	}

	public FuelType getFuelType()
	{
		return fuelType;
	}

	/// <summary>
	/// Example with consumption 10 and ratio 0.5: linear gives 5, and any other setting gives 0.25
	/// × 10 = 2.5.
	/// </summary>
	public float getFuelConsumption(float ratio) // fuel consumption at the given ratio of the max speed // between 0 and 1
	{
		switch(consumptionIncrease) {
			case ConsumptionIncrease.Linear:
				return ratio * fuelConsumption;
			default:
				return ratio * ratio * fuelConsumption;
		}
	}

    public override void updateClasses()
    {
    }

    /// <summary>
    /// Engines do not use the angle offset.
    /// </summary>
    public override ModuleData getData(int parent, float angleOffset, Vector position)
    {
        return new EngineModuleData(parent, this, position);
    }
}
