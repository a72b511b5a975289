/*
 * Query keys for quick search; the enabled flag is the text "1", not a number.
 */
namespace Contracts.Constants
{
    public static class SearchQueryConstants
    {
        public const string QUICK_SEARCH = "QuickSearch";
        public const string QUICK_SEARCH_ENABLED = "1";
        public const string QUICK_SEARCH_VALUE = "QuickSearchValue";
    }
}
