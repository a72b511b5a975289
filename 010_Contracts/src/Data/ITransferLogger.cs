/*
 * Logger that adds a message overload tied to a numeric event id.
 */
namespace Contracts.Data
{
    public interface ITransferLogger : ILogger
    {
        void LogMessage(long event_id, string message, LogLevel level);
    }
}
