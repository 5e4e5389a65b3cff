namespace Selvovex.Messaging
{
    /// <summary>
    /// Represents different types of messages that can be
    /// broadcasted and transmitted.
    /// </summary>
    public enum MessageType { AllyHealth, AllyMaxHealth, AllyAttack, AllyDefense, AllySpeed, FoeHealth, FoeMaxHealth, FoeAttack, FoeDefense, FoeSpeed, TotalDays, NumberOfTurns, TurnLimit, NumberOFreefPicks, TimeScale, TotalCoins, RewardBasedVideoAvailable };
}
