/*
 * Per-unit sensor state; it adds only the mount angle from AngularModuleData.
 */
using UnityEngine;

public abstract class DetectionModuleData : AngularModuleData
{

    public DetectionModuleData(int parent, Module template, float angleOffset, Vector position) : base(parent, template, angleOffset, position)
    {
    }
}
