/*
 * Date format for naming rule attributes, whose time parts are joined by underscores, keeping the
 * result free of colons, which Windows file names forbid.
 */
namespace Contracts.Constants
{
    public static class NamingRuleConstants
    {
        public const string DATE_ATTRIBUTE_FORMAT = "yyyy-MM-dd HH_mm_ss";
    }
}
