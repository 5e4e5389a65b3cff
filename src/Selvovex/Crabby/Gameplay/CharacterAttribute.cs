namespace Selvovex.Crabby.Gameplay
{
    /// <summary>
    /// Represents attributes of a character participant.
    /// </summary>
    public enum CharacterAttribute
    {
        /// <summary>
        /// Values are implicitly 0 to 2, so reordering changes any stored or serialized ints.
        /// </summary>
        Health,
        Attack,
        Defense,
    }
}
