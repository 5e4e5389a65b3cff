namespace Selvovex.Crabby.Gameplay
{
    /// <summary>
    /// Represents various game states that can change in the game play scenario.
    /// </summary>
    public enum GameState
    {
        /// <summary>
        /// Stop = 0 is the default for an unassigned GameState.
        /// </summary>
        Stop,
        Pause,
        Play,
    }
}
