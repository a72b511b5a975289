/*
 * Path segments, attribute table names and attribute source prefixes for issue tickets, their
 * types and type statuses.
 */
namespace Contracts.Constants
{
    public static class IssueTicketConstants
    {
        public const string ISSUE_PATH = "IssueTicket";
        public const string ISSUE_PREVIEW_PATH = "Preview";

        /// <summary>
        /// Each table name is its source prefix plus "Attribute", e.g. "IssueTicketType" gives
        /// "IssueTicketTypeAttribute"; ISSUE_PATH shares the "IssueTicket" text.
        /// </summary>
        public const string ISSUE_ATTRIBUTE_TABLE_NAME = "IssueTicketAttribute";
        public const string ISSUE_ATTRIBUTE_SOURCE_PREFIX = "IssueTicket";
        public const string ISSUE_TYPE_ATTRIBUTE_TABLE_NAME = "IssueTicketTypeAttribute";
        public const string ISSUE_TYPE_ATTRIBUTE_SOURCE_PREFIX = "IssueTicketType";
        public const string ISSUE_TYPE_STATUS_ATTRIBUTE_TABLE_NAME = "IssueTicketTypeStatusAttribute";
        public const string ISSUE_TYPE_STATUS_ATTRIBUTE_SOURCE_PREFIX = "IssueTicketTypeStatus";
    }
}
