/*
 * Reaction kinds that Sound.PlayEffect maps to sound effects.
 */
namespace Calleza
{
    public enum ActorReactions
    {
        Kill,
        Points,
        Life,
        LevelEnd,
        LevelFailed
    }
}
