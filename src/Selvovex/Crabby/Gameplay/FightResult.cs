namespace Selvovex.Crabby.Gameplay
{
    /// <summary>
    /// Represent the fight results.
    /// </summary>
    public enum FightResult
    {
        /// <summary>
        /// Victory = 0, so an unassigned FightResult reads as Victory.
        /// </summary>
        Victory,
        Defeat,
    }
}
