using UnityEngine;

/// <summary>
/// Adds nothing to ModuleData and takes no angle offset.
/// </summary>
public class PropellerModuleData : ModuleData
{
	/**
	 * Parent in this case is the id of the deployed unit the weapon is installed in
	 */
	public PropellerModuleData (int parent, Module template, Vector position) : base (parent, template, position)
	{

	}
	
}
