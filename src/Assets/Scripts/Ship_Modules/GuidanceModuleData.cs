/*
 * Per-unit guidance state; it adds nothing to the ModuleData base.
 */
using UnityEngine;

public class GuidanceModuleData : ModuleData
{
    public GuidanceModuleData(int parent, Module template, Vector position) : base(parent, template, position)
    {
    }
}
