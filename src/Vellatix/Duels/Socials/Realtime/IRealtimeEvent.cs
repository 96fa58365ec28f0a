/*
 * Memberless marker interface for realtime event types.
 */
namespace Vellatix.Duels
{
    public interface IRealtimeEvent
    {
    }
}
