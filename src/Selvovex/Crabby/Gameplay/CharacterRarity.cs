/*
 * Lists the three rarity tiers a character can have.
 */
namespace Selvovex.Crabby.Gameplay
{
    public enum CharacterRarity
    {
        Normal,
        Rare,
        Unique,
    }
}
