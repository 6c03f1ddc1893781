/*
 * Component that only carries a public list of DeployedUnit objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeployedListBehaviour : MonoBehaviour {
	public List<DeployedUnit> units;
}
