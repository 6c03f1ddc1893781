/*
 * Base template for sensors. It reads an accuracy value from JSON and leaves canDetect to
 * subclasses, per class type.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

public abstract class DetectionModule : AngularModule
{
    private float accuracy; // to target the correct class for example

    public DetectionModule(JObject json) : base(json)
    {
        accuracy = (float)json["accuracy"];
    }

    public float getAccuracy()
    {
        return accuracy;
    }

    public override void updateClasses()
    {
    }

    public abstract bool canDetect(ClassType type);
}
