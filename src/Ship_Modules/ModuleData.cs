using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Live state of one installed module. The template holds the shared values read from JSON.
/// </summary>
public abstract class ModuleData
{
	protected float health;
	protected int parent;
	protected int id; // This is redundant
	protected Module template;
	protected bool wasFiring; // For requests, for a more cost-effective network

	protected bool firing;

	// Modules can be disabled, or destroyed. If they are destroyed, they are also disabled.

	// A disabled module is simply off. It doesn't use energy, and you cannot selected it to fire.
	private bool disabled;

	Vector position; // The position of the module on the boat. Note that this is only based on the size of the boat, not it's position in space.

	private List<ModuleData> hiddenTwins; // For meta-modules (such as launchers). See addHiddenTwin
	bool isHiddenTwin; // For twins

	// Parent is Deployed Unit.GetID();
	public ModuleData (int parent, Module template, Vector position)
	{
		this.parent = parent;
		// Fresh id here. setID can replace it afterwards.
		this.id = Util.freshId();
		this.template = template;
		this.health = template.getHealth();
		this.position = position;

		hiddenTwins = new List<ModuleData>();
		isHiddenTwin = false;

		// Every instance registers itself with GameController while it is being constructed.
		GameController.addModuleData(this);
	}

	public void setID (int newID)
	{
		id = newID;
	}

	public int getID ()
	{
		return id;
	}

	public int getParent ()
	{
		return parent;
	}

	/**
	 * For meta-modules, like the Launcher (One launcher, but multiple munitions fired at once).
	 * Addding hidden twins makes sure the health of all munitions are the same.
	 * Twins to not fire of their own will, AddDamage is directly invoked on them 
	 */
	public void addHiddenTwin (ModuleData twin)
	{
		hiddenTwins.Add(twin);
		// Only the owner's list links to the twin. The twin keeps no link back.
		twin.isHiddenTwin = true;
	}

	public bool isAHiddenTwin ()
	{
		return isHiddenTwin;
	}

	public Module getTemplate ()
	{
		return template;
	}

	public Vector getPosition ()
	{
		return position;
	}

	public float getHealth ()
	{
		return health;
	}
	
	/**
	 * server only 
	 */
	public void addDamage (float amount)
	{
		// An already destroyed module sends no further health requests.
		if (health == 0)
		{
			return;
		}
	
		// Example: health 100, amount 40, resistance 0.5 gives 80. Amount 300 clamps to 0.
		float newValue = Mathf.Max(0, health - amount * template.getResistance());

		// Twins get the same value first, so every munition shares one health.
		foreach (ModuleData twin in hiddenTwins)
		{
			Requests.setHealth(twin, newValue);
		}
		
		Requests.setHealth(this, newValue);
	}

	public virtual void setHealth (float newHealth)
	{
		health = newHealth;
	}

	public virtual void updateTime (float delta)
	{

	}

	public virtual bool isFiring ()
	{
		// The server always reports false here.
		if (NetworkManager.isServer())
		{
			return false;
		}
		else
		{
			return firing;
		}
	}

	public bool isDestroyed()
	{
		// Exact compare works because addDamage clamps at 0.
		return getHealth() == 0;
	}

	public bool isDisabled()
	{
		return disabled;
	}

	public bool isOperationnal()
	{
		return !isDestroyed() && !isDisabled();
	}

	// To be used Check that a module is operationnal before firing it
	public void updateState()
	{
		// A request goes out only when the value changes, not on every call.
		if (wasFiring != isFiring())
		{
			 Requests.setIsFiring(this, isFiring());
			wasFiring = isFiring();
		}
	}

	public void setFiring(bool value)
	{
		firing = value;
	}

	public virtual void setDisabled (bool value)
	{
		disabled = value;
	}

	/**
	 * If need, checks the units controlled by the module and remove the destroyed units (ex : CIWS)
	 * 1 - This changes the internal data of the module it would very likely not be equivalent on tclients
	 * If there is a chance it happens, please refactor this so that removeOfDestroyeUnits is handled inside Requests
	 * 
	 * 2 - There is a potential memory leak, as deployed units that are server-only could remain in the managed unit set forever.
	 */
	virtual
	public void checkDestroyedUnits(List<DeployedUnit> destroyedUnits)
	{
		// Nothing to do here
	}

}
