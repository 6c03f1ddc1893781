/*
 * Holds one module's placement as an immutable record: the module, an angle offset, a position and
 * a twin value, all set only through the constructor.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Assertions;

public class ModulePlacement
{
    public ModulePlacement(Module module, float angleOffset, Vector position, int twin)
    {
        this.module = module;
        this.angleOffset = angleOffset;
        this.position = position;
        this.twin = twin;
    }

    // getters
    public Module module { get; }

    public float angleOffset { get; }

    public Vector position { get; }

    public int twin { get; }
}
