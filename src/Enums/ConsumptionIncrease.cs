/// <summary>
/// Two values; Linear is 0, so a default value is Linear.
/// </summary>
public enum ConsumptionIncrease
{
    Linear, Quadratic
}
