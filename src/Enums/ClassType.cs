/// <summary>
/// Four values, with Sea and Boat as aliases of Ship (0).
/// </summary>
public enum ClassType
{
    Ship, Missile, Helicopter, Land,
    Sea = Ship, Boat = Ship
}
