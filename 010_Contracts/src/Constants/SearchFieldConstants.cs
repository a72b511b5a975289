/*
 * Search field name for a contact's full name.
 */
namespace Contracts.Constants
{
    public static class SearchFieldConstants
    {
        public const string CONTACT_FIELD_FULLNAME = "contact_field_FullName";
    }
}
