/*
 * Holds one SignalR client event name string for completed MFA sessions.
 */
namespace Contracts.Constants
{
    public static class SignalREventsNames
    {
        public const string MFA_SESSION_COMPLETED = "MfaSessionCompleted";
    }
}
