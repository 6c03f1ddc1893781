/*
 * Forwards mouse events for the DeployedUnit given to setUnit, which must run before hovering:
 * hover toggles the unit's mouse-over flag and right-clicks go to GameController.
 */
using UnityEngine;

public class UnitBehavior : MonoBehaviour {

	private DeployedUnit unit;
	
	void OnMouseDown () {
	}

	void OnMouseOver() {
		if(Input.GetMouseButtonDown(1)) {
			GameController.rightClick(unit);
		}

		unit.setMouseOver(true);
	}

	void OnMouseExit() {
		unit.setMouseOver(false);
	}

	void OnTriggerStay(Collider other) {
	}

	void OnTriggerExit(Collider other) {
	}

	public void setUnit(DeployedUnit unit) {
		this.unit = unit;
	}
}
