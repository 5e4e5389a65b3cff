namespace Selvovex.Crabby.Gameplay
{
    /// <summary>
    /// Different Roles.
    /// </summary>
    public enum CharacterParty
    {
        /// <summary>
        /// Ally = 0 is the default for an unset CharacterParty.
        /// </summary>
        Ally,
        Foe,
    }
}
