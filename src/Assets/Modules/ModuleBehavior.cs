/*
 * Component pairing a Module with its ModuleData in one Tuple field.
 */
using UnityEngine;

public class ModuleBehavior : MonoBehaviour {
	public Tuple<Module, ModuleData> module;

}
