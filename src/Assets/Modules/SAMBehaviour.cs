/*
 * Component that only stores which missile class it refers to.
 */
using UnityEngine;

public class SAMBehaviour : MonoBehaviour {
	public Class missile;
}
