/// <summary>
/// Two values; SeaSkimming is 0, so it is the default value.
/// </summary>
public enum MissileTechnique
{
    SeaSkimming, Direct
}
