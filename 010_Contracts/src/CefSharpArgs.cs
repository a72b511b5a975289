/*
 * Plain data carried with a browser action: its type, whether it succeeded, and the ids, names and
 * JSON result the action reports in CefSharpData.
 */
using Contracts.Data;

namespace Contracts
{
    public class CefSharpArgs
    {
        public CefSharpActionTypes ActionType { get; set; }
        public bool Success { get; set; }
        /// <summary>
        /// Holds identifiers for the related entity, the issue ticket and its project, and the
        /// session; any of them may be left unset.
        /// </summary>
        public CefSharpData Data { get; set; }
    }

    public class CefSharpData
    {
        public EntityID Id { get; set; }
        public string ResultJson { get; set; }
        public string FormFillName { get; set; }
        public string SessionID { get; set; }
        public EntityID IssueTicketEntityID { get; set; }
        public EntityType IssueTicketEntityType { get; set; }
        public EntityID IssueTicketProjectID { get; set; }
        public EntityID IssueTicketID { get; set; }
        public string Description { get; set; }
    }
}
