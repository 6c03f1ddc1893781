/*
 * Component carrying a CIWSModuleData reference on its game object, without logic.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

public class CIWSBehaviour : MonoBehaviour {
	public CIWSModuleData data;


}
