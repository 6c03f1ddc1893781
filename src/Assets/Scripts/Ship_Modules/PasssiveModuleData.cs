using UnityEngine;

/// <summary>
/// Adds no state or behaviour to DetectionModuleData.
/// </summary>
public class PasssiveModuleData : DetectionModuleData
{

	/**
	 * Parent in this case is the id of the deployed unit the weapon is installed in
	 */
	public PasssiveModuleData (int parent, Module template, float angleOffset, Vector position) : base (parent, template, angleOffset, position)
	{
	}

}
