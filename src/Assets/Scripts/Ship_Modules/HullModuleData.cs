/*
 * Per-unit hull state; it adds nothing to the ModuleData base.
 */
using UnityEngine;

public class HullModuleData : ModuleData
{
    public HullModuleData(int parent, Module template, Vector position) : base(parent, template, position)
    {
    }
}
