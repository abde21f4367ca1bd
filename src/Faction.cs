/// <summary>
/// Side a unit fights for; units of differing factions treat each other as enemies.
/// </summary>
public enum Faction
{
    Player,
    Enemy
}
