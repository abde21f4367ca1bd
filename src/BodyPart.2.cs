/// <summary>
/// Says which of a Unit's part slots a part replaces.
/// </summary>
public enum BodyPartType
{
    Legs,
    Torso,
    Head
}

/// <summary>
/// The Snakewoman, Werewolf and Skeleton combination triggers a special dialog on the death of a
/// player unit.
/// </summary>
public enum Creature
{
    Skeleton,
    Werewolf,
    Cyclops,
    Snakewoman
}
