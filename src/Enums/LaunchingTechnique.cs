/// <summary>
/// Two values; None is 0, so a default value is None.
/// </summary>
public enum LaunchingTechnique
{
    None, VLS
}
