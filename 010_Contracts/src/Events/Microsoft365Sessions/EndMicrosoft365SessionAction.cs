/*
 * Ways to end a Microsoft 365 session: complete, delete or cancel.
 */
namespace Contracts.Events.Microsoft365Sessions
{
    public enum EndMicrosoft365SessionAction
    {
        Complete,
        Delete,
        Cancel
    }
}
