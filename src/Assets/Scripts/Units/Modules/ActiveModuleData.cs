/// <summary>
/// Per-instance active module data; it only passes through DetectionModuleData's constructor.
/// </summary>
public class ActiveModuleData : DetectionModuleData
{
    public ActiveModuleData(int parent, Module template, float angleOffset, Vector position) : base(parent, template, angleOffset, position)
    {

    }
}
