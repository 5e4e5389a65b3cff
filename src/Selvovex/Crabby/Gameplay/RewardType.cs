namespace Selvovex.Crabby.Gameplay
{
    /// <summary>
    /// Represents the different type of rewards that can be picked up
    /// during the game.
    /// </summary>
    public enum RewardType
    {
        /// <summary>
        /// None = 0 is the default value of an unset RewardType field.
        /// </summary>
        None,
        HealthPotion,
        HealthUpgrade,
        AttackUpgrade,
        DefenseUpgrade,
        Coin,
    }
}
