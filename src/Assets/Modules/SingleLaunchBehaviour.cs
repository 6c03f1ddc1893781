/*
 * Component that only stores one StoredUnit reference for other scripts.
 */
using UnityEngine;

public class SingleLaunchBehaviour : MonoBehaviour {
	public StoredUnit stored;
}
