/*
 * Holds the two SignalR hub name strings used as hub identifiers.
 */
namespace Contracts.Constants
{
    public static class SignalRHubNames
    {
        public const string NOTIFICATIONS = "notifications";
        public const string PRE_AUTH_HUB = "PreAuthHub";
    }
}
