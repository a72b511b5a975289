/*
 * Enumerates the kinds of file server sync rule: Interval as 0 and Time as 1.
 */
namespace Contracts.Data
{
    public enum FileServerSyncRuleType
    {
        Interval = 0,
        Time = 1
    }
}
