/*
 * Copies per-class ammo counts from a loadout (empty when none), subtracts loaded amounts and
 * reports when no class has ammo left.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadoutData {
    Dictionary<Class, int> ammo;
    public LoadoutData(Loadout loadout) {
        if (loadout == null) {
            ammo = new Dictionary<Class, int>();
        } else {
            ammo = new Dictionary<Class, int>(loadout.getAmmo());
        }
    }
    public Dictionary<Class, int> getAmmo() {
        return new Dictionary<Class, int>(ammo);
    }
    public void removeAmmo(Class unitClass, int loaded) {
        // The class must already be a key, or this throws KeyNotFoundException; counts may drop
        // below zero.
        ammo[unitClass] = ammo[unitClass] - loaded;
    }
    /// <summary>
    /// True when every count is zero or negative, and for an empty dictionary.
    /// </summary>
    public bool isEmpty() {
        foreach (KeyValuePair<Class, int> pair in ammo) {
            if (pair.Value > 0) {
                return false;
            }
        }
        return true;
    }
}
