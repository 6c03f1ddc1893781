/*
 * Base template for ship modules, built from one JSON object each. Subclass loaders read files
 * through jsonFromFile, pass the result to this constructor, then load icon and silhouette sprites
 * by unique name. Each subclass's getData turns the shared template into a per-ship ModuleData,
 * which starts from this health value and scales incoming damage by resistance.
 */
using System.IO;
using UnityEngine;
using Newtonsoft.Json.Linq;

public abstract class Module
{
	private int id;
	private string name;
	private string uniqueName; // Names are not unique, because weaponType is
	private float health;
	private float resistance; // percentage of the damage that is transmitted to the boat
	protected Sprite icon;
	protected Sprite silhouette;
    private bool statusDisplayed; // Some modules are not displayed (because they represent a segment of an other module)

	public abstract void updateClasses();

	public abstract ModuleData getData(int parent, float angle, Vector position);

	protected Module (JObject json)
	{
		// Template ids come from Util.classFreshId, a different source from the Util.freshId used
		// for ModuleData instances.
		id = Util.classFreshId();
		
		this.name = (string)json ["name"];
		this.uniqueName = (string)json ["uniqueName"];
		this.health = (float)json ["hitPoints"];
		this.resistance = (float)json ["resistance"];
        this.statusDisplayed = true;

        JToken jToken;

        // If the key is absent, the default of true set above stays.
        if (json.TryGetValue("statusDisplayed", out jToken))
        {
            this.statusDisplayed = (bool)json["statusDisplayed"];
        }
	}

	public static JObject jsonFromFile (string jsonPath)
	{
		using StreamReader reader = File.OpenText(jsonPath);
		return (JObject)JToken.ReadFrom (new Newtonsoft.Json.JsonTextReader(reader));
	}

	public int getID ()
	{
		return id;
	}

	public string getName ()
	{
		return name;
	}

	public string getUniqueName ()
	{
		return uniqueName;
	}

	public float getHealth ()
	{
		return health;
	}

	public float getResistance ()
	{
		return resistance;
	}

    public bool isStatusDisplayed()
    {
        return statusDisplayed;
    }

    public Sprite getSprite()
    {
        return icon;
    }

    public Sprite getSilhouette()
    {
        return silhouette;
    }

	public virtual bool canBeDisabled()
	{
		return true;
	}

}
