/// <summary>
/// Four values; Me is an alias of Player, both equal 0.
/// </summary>
public enum Relation
{
    Player, Ennemy, Unknown, Multiple,
    Me = Player
}
