/*
 * Component exposing a public list of StoredUnit objects; it has no logic.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitListBehaviour : MonoBehaviour {

	public List<StoredUnit> units;
}
