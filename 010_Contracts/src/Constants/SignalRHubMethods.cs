/*
 * Holds one SignalR hub method name string, matched by name on invocation.
 */
namespace Contracts.Constants
{
    public static class SignalRHubMethods
    {
        public const string ATTACH_MACHINE_TO_GROUP = "AttachMachineToGroup";
    }
}
