using UnityEngine;
using Newtonsoft.Json.Linq;

//Classe qui contient les informations sur le module
//C'est toujours accompagné par un moduleData qui lui contient les info sur l'instance du module

public abstract class AngularModule : Module {

    private float angle; //Angle d'ouverture
    private float minVerticalAngle; //Angle le plus vers le bas auquel il est capable de regarder
    private float maxVerticalAngle; //Angle le plus vers le haut auquel il est capable de regarder
    private float minRange; //Distance à partir de laquelle il peut détecter
    private float maxRange; //Distance à partir de laquelle il ne peut plus détecter
    private float maxHeight; //Hauteur à partir de laquelle il ne peut plus détecter
    private Color displayColor; //Couleur de la ligne de détection
    private bool displayIgnoreRaycast; //IgnoreRaycast pour la ligne de détection (cf. ScanLines)

    public AngularModule(JObject json) : base(json)
    {
        JToken token;
        if (json.TryGetValue("angle", out token))
        {
            // JSON angles are in degrees and stored in radians. With no "angle" the coverage is a
            // full circle (2π).
            angle = Mathf.Deg2Rad * (float)json["angle"];
        }
        else
        {
            angle = 2 * Mathf.PI;
        }
        if (json.TryGetValue("minVerticalAngle", out token))
        {
            // Vertical limits are stored as angles from straight up: π/2 minus the value. Example:
            // -30° becomes 2π/3 and 45° becomes π/4, so the stored min is numerically above the
            // stored max.
            minVerticalAngle = -Mathf.Deg2Rad * (float)json["minVerticalAngle"] + Mathf.PI / 2;
        }
        else
        {
            // The defaults π (straight down) and 0 (straight up) leave vertical coverage
            // unlimited.
            minVerticalAngle = Mathf.PI;
        }
        if (json.TryGetValue("maxVerticalAngle", out token))
        {
            maxVerticalAngle = -Mathf.Deg2Rad * (float)json["maxVerticalAngle"] + Mathf.PI / 2;
        }
        else
        {
            maxVerticalAngle = 0;
        }
        if(json.TryGetValue("minRange", out token))
        {
            minRange = (float)json["minRange"];
        }
        else
        {
            minRange = 0;
        }
        if (json.TryGetValue("maxRange", out token))
        {
            maxRange = (float)json["maxRange"];
        }
        else
        {
            // The default range is 0 to 1,000,000 with no height limit.
            maxRange = 1000000f;
        }
        if (json.TryGetValue("maxHeight", out token))
        {
            maxHeight = (float)json["maxHeight"];
        }
        else
        {
            maxHeight = float.MaxValue;
        }
        if (json.TryGetValue("display", out token))
        {
            JObject displayJSON = (JObject)json["display"];
            float r = (float)displayJSON["r"];
            float g = (float)displayJSON["g"];
            float b = (float)displayJSON["b"];
            // r, g and b are required once "display" is present and are read on Unity's 0–1 scale.
            // Alpha is always 0.3.
            displayColor = new Color(r, g, b, 0.3f);
            if (displayJSON.TryGetValue("ignoreRaycast", out token))
            {
                displayIgnoreRaycast = (bool)displayJSON["ignoreRaycast"];
            }
            else
            {
                displayIgnoreRaycast = false;
            }
        }
        else
        {
            // Without "display" the line is black at alpha 0.2, and displayIgnoreRaycast keeps its
            // default false.
            displayColor = new Color(0, 0, 0, 0.2f);
        }
        
    }

    public float getAngle()
    {
        return angle;
    }

    public float getMinVerticalAngle()
    {
        return minVerticalAngle;
    }

    public float getMaxVerticalAngle()
    {
        return maxVerticalAngle;
    }

    public float getMinRange()
    {
        return minRange;
    }

    public float getMaxRange()
    {
        return maxRange;
    }

    public float getMaxHeight()
    {
        return maxHeight;
    }

    public Color getDisplayColor()
    {
        return displayColor;
    }

    public bool getDisplayIgnoreRaycast()
    {
        return displayIgnoreRaycast;
    }

}
