/// <summary>
/// Four values; None is an alias of Sea, both equal 0.
/// </summary>
public enum Constraint
{
    Sea, Air, Land, Sub,
    None = Sea
}
