/*
 * Component storing a missile class plus current and maximum counts, both defaulting to one.
 */
using UnityEngine;

public class MissileStrikeBehaviour : MonoBehaviour {
	public Class missile;
	public int currentNumber = 1;
	public int max = 1;
}
