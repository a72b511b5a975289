/*
 * Situation a naming rule is applied in; Default is value 0.
 */
namespace Contracts.Data
{
    public enum NamingRuleContext
    {
        Default,

        Conversion,

        CreateFromTemplate,

        Rename
    }
}
