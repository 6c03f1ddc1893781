/*
 * Click and hover handlers for the unit GUI, each forwarding to a static GameController call for
 * the selected unit. The fire rows built by FireManagement find their behaviour component through
 * the button's parent or grandparent, so these handlers depend on that row layout. The plus,
 * minus, fire, prepare and take-off handlers return at once when their button is not interactable,
 * which keeps the limits set elsewhere on those buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIInputs : MonoBehaviour
{

	public GUIInputs() {
		// Empty on purpose
	}

	/// <summary>
	/// Does nothing when no unit is selected.
	/// </summary>
	public void buttonClickEMCON() {
		DeployedUnit unit = GameController.getInfoSelectedUnit();
		if (unit != null)
		{
			// Switches when isEMCON returns false or canSafelyTurnOffMissileControl returns true;
			// in the remaining case a pop-up is shown and nothing is switched.
			if (!unit.isEMCON () || unit.canSafelyTurnOffMissileControl ()) {
				GameController.switchEMCONSelectedUnit ();
			} else {
				GameController.showPopUp();
			}
		}
	}

	public void buttonClickDisplayRadar() {
        GameController.switchDisplayRadarSelectedUnit();
    }

	public void buttonClickStop() {
        GameController.stopSelectedUnit();
    }

	/// <summary>
	/// Each speed button passes a fraction of top speed plus an index from 0 to 3 for its step.
	/// </summary>
	public void buttonClickOneThird () {
        GameController.setTargetSpeedSelectedUnit(0.33f, 0);
    }

	public void buttonClickTwoThird () {
        GameController.setTargetSpeedSelectedUnit(0.66f, 1);
    }

	public void buttonClickFull () {
        GameController.setTargetSpeedSelectedUnit(0.8f, 2);
	}

	public void buttonClickFlank () {
        GameController.setTargetSpeedSelectedUnit(1.0f, 3);
    }

	/// <summary>
	/// The salvo buttons sit two levels under the row that holds the SAMBehaviour, so parent.parent
	/// reaches it; buttons 1 to 4 pass salvo sizes 1 to 4.
	/// </summary>
	public void buttonClick1(UnityEngine.UI.Button button) {
		SAMBehaviour behaviour = button.transform.parent.parent.gameObject.GetComponent<SAMBehaviour>();
        GameController.setAntimissileSalvoSelectedUnit(behaviour.missile, 1);
	}

	public void buttonClick2(UnityEngine.UI.Button button) {
        SAMBehaviour behaviour = button.transform.parent.parent.gameObject.GetComponent<SAMBehaviour>();
        GameController.setAntimissileSalvoSelectedUnit(behaviour.missile, 2);
    }

	public void buttonClick3(UnityEngine.UI.Button button) {
        SAMBehaviour behaviour = button.transform.parent.parent.gameObject.GetComponent<SAMBehaviour>();
        GameController.setAntimissileSalvoSelectedUnit(behaviour.missile, 3);
    }

	public void buttonClick4(UnityEngine.UI.Button button) {
        SAMBehaviour behaviour = button.transform.parent.parent.gameObject.GetComponent<SAMBehaviour>();
        GameController.setAntimissileSalvoSelectedUnit(behaviour.missile, 4);
    }

	public void showMissileRange(MissileStrikeBehaviour behaviour) {
		GameController.showRangeSelected (behaviour.missile.getOptimalRange());
	}

	public void unshowMissileRange() {
		GameController.unshowRangeSelected ();
	}

	public void buttonClickMinus(UnityEngine.UI.Button button) {
		if (!button.interactable) return;
		MissileStrikeBehaviour behaviour = button.transform.parent.parent.gameObject.GetComponent<MissileStrikeBehaviour>();
        behaviour.currentNumber--;
	}

	public void buttonClickPlus(UnityEngine.UI.Button button) {
		if (!button.interactable) return;
		MissileStrikeBehaviour behaviour = button.transform.parent.parent.gameObject.GetComponent<MissileStrikeBehaviour>();
        behaviour.currentNumber++;
	}

	/// <summary>
	/// The fire button sits directly under the strike row, so the behaviour is on its parent rather
	/// than its grandparent.
	/// </summary>
	public void buttonClickFire(UnityEngine.UI.Button button) {
		if (!button.interactable) return;
		MissileStrikeBehaviour behaviour = button.transform.parent.gameObject.GetComponent<MissileStrikeBehaviour>();
        GameController.fireMissilesSelectedUnit (behaviour.missile, behaviour.currentNumber);
    }

	public void buttonClickMinusLaunch(UnityEngine.UI.Button button) {
		if (!button.interactable) return;
		LaunchBehaviour behaviour = button.transform.parent.parent.gameObject.GetComponent<LaunchBehaviour>();
		// The interactable check above is the only bound on this counter in this handler.
		behaviour.currentNumber--;
	}

	public void buttonClickPlusLaunch(UnityEngine.UI.Button button) {
		if (!button.interactable) return;
		LaunchBehaviour behaviour = button.transform.parent.parent.gameObject.GetComponent<LaunchBehaviour>();
		behaviour.currentNumber++;
	}

	public void buttonClickPrepare(UnityEngine.UI.Button button) {
		if (!button.interactable) return;
		LaunchBehaviour behaviour = button.transform.parent.gameObject.GetComponent<LaunchBehaviour>();
		// Passes the class, count and loadout picked on the row to
		// GameController.prepareSelectedUnit.
		GameController.prepareSelectedUnit(behaviour.launchedClass, behaviour.currentNumber, behaviour.loadout);
	}

	public void buttonClickTakeOff(UnityEngine.UI.Button button) {
        if (!button.interactable) return;
		SingleLaunchBehaviour behaviour = button.transform.parent.gameObject.GetComponent<SingleLaunchBehaviour>();
		// Takes off the stored vehicle held by this row's SingleLaunchBehaviour.
		GameController.takeOffSelectedUnit(behaviour.stored);
	}

	public void showVehicleRange(LaunchBehaviour behaviour) {
		GameController.showRangeSelected (behaviour.launchedClass.getOptimalRange());
	}

	public void unshowVehicleRange() {
		GameController.unshowRangeSelected ();
	}

	public void buttonLand() {
		GameController.landSelectedUnit ();
	}
}
