/// <summary>
/// Count of collected parts of one type, per creature.
/// </summary>
[System.Serializable]
public class BodyPartStack {
    public int skeleton;
    public int werewolf;
    public int cyclops;
    public int snakewoman;

    public int total => skeleton + werewolf + cyclops + snakewoman;

    public int GetCount(Creature creature) {
        return Count(creature);
    }

    /// <summary>
    /// Removes one part of the creature, when it is used for a minion.
    /// </summary>
    public void Take(Creature creature) {
        Count(creature)--;
    }

    ref int Count(Creature creature) {
        switch (creature) {
            case Creature.Werewolf:
                return ref werewolf;
            case Creature.Cyclops:
                return ref cyclops;
            case Creature.Snakewoman:
                return ref snakewoman;
            default:
                return ref skeleton;
        }
    }
}
