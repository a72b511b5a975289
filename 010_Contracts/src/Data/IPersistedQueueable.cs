/*
 * Queue item contract exposing a read-only QueueHash string.
 */
namespace Contracts.Data
{
    public interface IPersistedQueueable
    {
        string QueueHash { get; }
    }
}
