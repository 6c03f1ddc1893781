/*
 * Per-unit command module state; it adds nothing to the ModuleData base.
 */
using UnityEngine;

public class CommandModuleData : ModuleData
{
    public CommandModuleData(int parent, Module template, Vector position) : base(parent, template, position)
    {
    }
}
