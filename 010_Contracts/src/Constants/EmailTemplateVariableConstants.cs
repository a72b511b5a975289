/*
 * Names the template variable under which e-mail digests are inserted.
 */
namespace Contracts.Constants
{
    public static class EmailTemplateVariableConstants
    {
        public const string DIGESTS = "Digests";
    }
}
