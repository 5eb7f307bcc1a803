/*
 * Four delegates of the same shape, each given only the sender; GameState's events use the first.
 */
namespace Dordevel
{
    public delegate void GameStateEventHandler(object aSender);

    public delegate void CollectibleEventHandler(object aSender);

    public delegate void ObjectPassedEventHandler(object aSender);

    public delegate void SegmentEventHandler(object aSender);
}
