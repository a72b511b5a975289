/*
 * Placeholder text that names the default publishing template.
 */
namespace Contracts.Constants
{
    public static class Publishing
    {
        public const string DEFAULT_TEMPLATE_PLACEHOLDER = "Default";
    }
}
