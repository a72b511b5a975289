/*
 * Fetches the comments on one issue ticket by passing ticket_id and db to Executor.Run under the
 * IssueTicketComment target, then casting the reply to a comment list.
 */
namespace SynergyServerScripting.Entities.IssueTracking
{
	public class IssueTicketComment
	{
        /// <summary>
        /// A reply that is not a list of IssueTicketComment becomes null through the as cast;
        /// errors are rethrown as a plain Exception naming this method.
        /// </summary>
        public static System.Collections.Generic.List<global::Contracts.Data.IssueTracking.IssueTicketComment> GetCommentsForTicket(
            global::Contracts.Data.EntityID ticket_id, 
            global::Contracts.Databases.IDatabase db)
        {
            try
            {
                System.Object[] __params =
                {
                    ticket_id, db
                };
                return global::SynergyServerScripting.Executor.Run("SynergyServer.Entities.IssueTracking.IssueTicketComment", "GetCommentsForTicket", new System.Type[] { typeof(global::Contracts.Data.EntityID), typeof(global::Contracts.Databases.IDatabase) }, __params) as System.Collections.Generic.List<global::Contracts.Data.IssueTracking.IssueTicketComment>; ;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Unable to run scripted method IssueTicketComment::GetCommentsForTicket, Error :-" + ex.Message);
            }
        }
    }
}
