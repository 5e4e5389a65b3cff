/*
 * The two states an item can be in: closed or open.
 */
namespace Selvovex.Crabby.Gameplay
{
    public enum ItemState
    {
        Close,
        Open,
    }
}
