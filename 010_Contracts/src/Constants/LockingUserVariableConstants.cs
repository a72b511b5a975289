/*
 * Text for the lock and unlock user variable values.
 */
namespace Contracts.Constants
{
    public static class LockingUserVariableConstants
    {
        public const string LOCK = "Lock";
        public const string UNLOCK = "Unlock";
    }
}
