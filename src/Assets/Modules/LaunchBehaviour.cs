/*
 * Component holding a launched class, a loadout starting empty, and counts defaulting to one.
 */
using UnityEngine;

public class LaunchBehaviour : MonoBehaviour {
	public Class launchedClass;

	public int currentNumber = 1;
	public int max = 1;
	public Loadout loadout = Loadout.empty();
}
