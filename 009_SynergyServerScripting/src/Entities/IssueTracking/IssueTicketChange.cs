/*
 * Reads issue-ticket change history by forwarding calls to the IssueTicketChange target through
 * Executor.Run. The reply is cast to a list with as, and any failure is wrapped in an Exception
 * that keeps only the original message.
 */
namespace SynergyServerScripting.Entities.IssueTracking
{
	public class IssueTicketChange
	{
		/// <summary>
		/// Covers a single ticket: ticket_id then db, in the same order in the value array and the
		/// Type array.
		/// </summary>
		public static System.Collections.Generic.List<global::Contracts.Data.IssueTracking.IssueTicketChange> GetChanges(global::Contracts.Data.EntityID ticket_id, global::Contracts.Databases.IDatabase db)
		{
			try
			{
				System.Object[] __params = 
				{     
					ticket_id, db				};
				return global::SynergyServerScripting.Executor.Run("SynergyServer.Entities.IssueTracking.IssueTicketChange", "GetChanges", new System.Type[] { typeof(global::Contracts.Data.EntityID), typeof(global::Contracts.Databases.IDatabase) }, __params) as System.Collections.Generic.List<global::Contracts.Data.IssueTracking.IssueTicketChange>;;
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Unable to run scripted method IssueTicketChange::GetChanges, Error :-"  + ex.Message);
			}
		}

        /// <summary>
        /// Takes only db, so both single-element arrays hold just the database handle and no ticket
        /// filter is sent.
        /// </summary>
        public static System.Collections.Generic.List<global::Contracts.Data.IssueTracking.IssueTicketChange> GetAllChanges(global::Contracts.Databases.IDatabase db)
        {
            try
            {
                System.Object[] __params = 
                {     
                    db                };
                return global::SynergyServerScripting.Executor.Run("SynergyServer.Entities.IssueTracking.IssueTicketChange", "GetAllChanges", new System.Type[] { typeof(global::Contracts.Databases.IDatabase) }, __params) as System.Collections.Generic.List<global::Contracts.Data.IssueTracking.IssueTicketChange>;;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Unable to run scripted method IssueTicketChange::GetAllChanges, Error :-"  + ex.Message);
            }
        }
    }
}
