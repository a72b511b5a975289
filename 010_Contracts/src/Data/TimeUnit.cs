/*
 * Day, week and month units, each carrying a matching Description string, valued 0 to 2.
 */
using System.ComponentModel;
using System.Reflection;

namespace Contracts.Data
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum TimeUnit
    {
        [Description("Day")]
        Day,
        [Description("Week")]
        Week,
        [Description("Month")]
        Month
    }
}
