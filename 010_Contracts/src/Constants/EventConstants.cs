/*
 * Holds the notification batch size, fixed at 1000 items per batch.
 */
namespace Contracts.Constants
{
    public static class EventConstants
    {
        public const int NOTIFICATION_BATCH_SIZE = 1000;
    }
}
