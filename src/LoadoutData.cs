using System.Collections.Generic;
using UnityEngine;

public class LoadoutData {
    Dictionary<Unit.Class, int> ammo;
    public LoadoutData(Loadout loadout) {
        if (loadout == null) {
            ammo = new Dictionary<Unit.Class, int>();
        } else {
            ammo = new Dictionary<Unit.Class, int>(loadout.getAmmo());
        }
    }
    public Dictionary<Unit.Class, int> getAmmo() {
        return new Dictionary<Unit.Class, int>(ammo);
    }
    public void removeAmmo(Unit.Class unitClass, int loaded) {
        ammo[unitClass] = ammo[unitClass] - loaded;
    }
    public bool isEmpty() {
        foreach (KeyValuePair<Unit.Class, int> pair in ammo) {
            if (pair.Value > 0) {
                return false;
            }
        }
        return true;
    }
}
