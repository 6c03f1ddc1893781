using UnityEngine;

/// <summary>
/// Adds no state to ModuleData; it is the per-instance type for engines.
/// </summary>
public class EngineModuleData : ModuleData
{
    public EngineModuleData(int parent, Module template, Vector position) : base(parent, template, position)
    {
    }
}
