using System.Collections.Generic;

public class Loadout
{
    private string name;
    private Dictionary<Class, int> ammo; // the fisrt data is the class name, the second is the number of ammo load with this loadout

    public Loadout(string name)
    {
        this.name = name;
        ammo = new Dictionary<Class, int>();
    }

    public void addAmmo(Class ammoClass, int count)
    {
        // Setting a class that is already present replaces its count rather than adding to it.
        ammo[ammoClass] = count;
    }

    public string getName()
    {
        return name;
    }
    
    public Dictionary<Class, int> getAmmo()
    {
        // Returns the live dictionary, so changes made by callers change this loadout.
        return ammo;
    }

    public static Loadout empty()
    {
        return new Loadout("Empty");
    }
}
