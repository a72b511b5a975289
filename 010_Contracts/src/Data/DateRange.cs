/*
 * Enum of date range choices: None, which is the default 0, or the last 30 days.
 */
namespace Contracts.Data
{
    public enum DateRange
    {
        None,
        Last30Days
    }
}
