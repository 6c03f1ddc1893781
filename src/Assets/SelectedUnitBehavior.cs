/*
 * Component holding the selected DeployedUnit; the setter replaces it, null included, without
 * checks.
 */
using UnityEngine;

public class SelectedUnitBehavior : MonoBehaviour {

	private DeployedUnit selectedUnit;

	public void setSelectedUnit(DeployedUnit unit) {
		selectedUnit = unit;
	}

	public DeployedUnit getSelectedUnit() {
		return selectedUnit;
	}
}
