/*
 * Obstacle outcomes, matching the first three ActorReactions values.
 */
namespace Calleza
{
    public enum ObstacleBehavior
    {
        Kill,
        Points,
        Life
    }
}
