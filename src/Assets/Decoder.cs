/*
 * Turns a space-separated text order for a deployed unit into an action and a reply string. decode
 * picks a private handler from the first word, and from the second word for set. Each handler
 * checks the word count and numbers, and looks up a class, loadout or stored unit through
 * GameController. It then asks the unit whether the action is allowed and returns a confirmation
 * or FAIL. Orders with an unknown first word are echoed back unchanged.
 */
using UnityEngine;

public abstract class Decoder  {

	protected Decoder() {
	}

	public static string decode(DeployedUnit unit, string order) {
		char[] delimiterChars = {' '};
		
		
		// The split is on single spaces, so a doubled space yields an empty word, e.g. "fire  3"
		// gives ["fire","","3"].
		string[] array = order.Split(delimiterChars);
		
		if( array[0] == "fire") {
			return decodeFire(unit, array);
		} else if(array[0] == "launch") {
			return decodeLaunch(unit, array);
		} else if(array[0] == "prepare") {
			return decodePrepare(unit, array);
		} else if(array[0] == "takeoff") {
			return decodeTakeOff(unit, array);
		} else if(array[0] == "land") {
			return decodeLand(unit, array);
		} else if(array[0] == "set") {
			if(array.Length == 1) {
				return "Unknown set command";
			} else if(array[1] == "speed") {
				return decodeSetSpeed(unit, array);
			} else if(array[1] == "altitude") {
				return decodeSetAltitude(unit, array);
			} else
				return "Unknown set command";
		}
		return order;
	}


	
	private static string decodeFire(DeployedUnit unit, string[] array) {
		if(array.Length == 1) {
			return "Fire what Sir ?";
		} else {
			string className = array[1];
			string uniqueName = "";
			int number = 1;
			
			// "fire 3 Name" fires 3 of Name, while "fire Name" fires one. A failed TryParse sets
			// number to 0, hence the reset to 1.
			if(int.TryParse(className, out number)) {
				if(array.Length < 3) {
					return "Can you specify what we have to fire Admiral ?";
				}
				
				uniqueName = array[2];
			} else {
				number = 1;
				uniqueName = array[1];
			}
			
			Class c = GameController.classFromUniqueName(uniqueName);
			
			if(c == null) {
				return "The name of the missile could not be found";
			}
			
			// The shot always goes at the unit's current target, never at one named in the order.
			if(unit.canFire(c, number, unit.getTarget ())) {
				unit.fire (c, number, unit.getTarget ());
				return "The "+number + " "+c.getName()+" will be fired ASAP !";
			} else {
				return "FAIL";
			}
		}
	}
	
	private static string decodeLaunch(DeployedUnit unit, string[] array) {
		if(array.Length < 5) {
			return "Invalid launch command";
		}
		// The second word is the count, the third the class name and the fifth the loadout, e.g.
		// "launch 2 Name x L". The fourth word is not read.
		string uniqueName = array[2];
		int number = 1;
		// A non-numeric count falls back to 1.
		if(!int.TryParse (array[1], out number)) {
			number = 1;
		}
		
		Class c = GameController.classFromUniqueName(uniqueName);
		// A class that is not found gives a null loadout, so the order returns FAIL instead of
		// calling getLoadout on null.
		Loadout loadout = c == null ? null : c.getLoadout (array [4]);
		if(loadout != null && unit.canLaunch(c, number, loadout)) {
			return "The "+number + " "+c.getName()+" will be launched ASAP !";
		} else {
			return "FAIL";
		}
	}
	
	private static string decodePrepare(DeployedUnit unit, string[] array) {
		if(array.Length < 5) {
			return "Invalid prepare command";
		}
		string uniqueName = array[2];
		int number = 1;
		if(!int.TryParse (array[1], out number)) {
			number = 1;
		}
		Class c = GameController.classFromUniqueName(uniqueName);
		Loadout loadout = c == null ? null : c.getLoadout (array [4]);
		if(loadout != null && unit.canPrepare(c, number, loadout)) {
			unit.prepare(c ,number, loadout);
			return "The "+number + " "+c.getName()+" will be prepared ASAP !";
		} else {
			return "FAIL";
		}
	}
	
	private static string decodeTakeOff(DeployedUnit unit, string[] array) {
		if(array.Length < 2) {
			return "Invalid takeoff command";
		}
		int ID = 1;
		// A non-numeric ID leaves ID at 0, not 1, because TryParse overwrites it on failure.
		int.TryParse (array[1], out ID);
		
		StoredUnit stored = GameController.storedFromID(ID);

		if(stored != null && unit.canTakeOff(stored)) {
			unit.takeOff(stored);
			return "Taking off Sir !";
		} else {
			return "FAIL";
		}
	}
	
	private static string decodeLand(DeployedUnit unit, string[] array) {
		// Extra words are ignored, and the unit lands on its own mother ship.
		if(unit.canLand()) {
			unit.landOn (unit.getMotherShip());
			return "We will land ASAP Sir !";
		} else {
			return "FAIL";
		}
	}
	
	private static string decodeSetSpeed(DeployedUnit unit, string[] array) {
		// Exactly three words are accepted, e.g. "set speed 12.5".
		if(array.Length != 3) {
			return "Invalid set speed command";
		}
		
		float speed;
		if(!float.TryParse (array [2], out speed)) {
			return "The new speed is invalid";
		}
		
		// Both bounds are inclusive: with min 5 and max 30, 30 is accepted and 31 is rejected.
		if(speed >= unit.getMinSpeed() && speed <= unit.getMaxSpeed()) {
			Requests.setTargetSpeed(unit, speed, 0);
			return "New speed set !";
		} else {
			return "The new speed is invalid";
		}
	}
	
	private static string decodeSetAltitude(DeployedUnit unit, string[] array) {
		if(array.Length != 3) {
			return "Invalid set altitude command";
		}
		
		float altitude;
		if(!float.TryParse (array [2], out altitude)) {
			return "The new altitude is invalid";
		}
		
		// The range check is inclusive, as for speed, and out-of-range values get the same reply
		// as unparsable ones.
		if(altitude >= unit.getMinAltitude() && altitude <= unit.getMaxAltitude()) {
			Requests.setAltitude(unit, altitude);
			return "New altitude set !";
		} else {
			return "The new altitude is invalid";
		}
	}
}
