/*
 * Holds one SignalR group-name string that ends in an underscore separator.
 */
namespace Contracts.Constants
{
    public static class SignalRGroupNames
    {
        public const string CLIENT_GROUP_NAME = "thick_client_";
    }
}
