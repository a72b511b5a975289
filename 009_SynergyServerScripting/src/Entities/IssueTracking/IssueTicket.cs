/*
 * Exposes issue-ticket queries, two ticket-type lookups and an access check as static methods.
 * None of them keeps state; each packs its arguments into an object array and passes it to
 * Executor.Run, along with a target class name, a method name and a Type array listing the same
 * parameters in the same order. The reply is then converted to the declared result type. Every
 * failure inside the try, including the bool cast in CanUserAccess, is rethrown as a plain
 * Exception whose message names the class and method and carries only the original message.
 */
namespace SynergyServerScripting.Entities.IssueTracking
{
	///<summary>
	/// An Issue Ticket is a report of an issue on a drawing file or inside a model file related to the drawing file.
	///</summary>
	public class IssueTicket
	{
		/// <summary>
		/// Passes file_id, db and search_parameters in that order. The Type array supplies each
		/// declared type, so a null search_parameters (the default) still has its type listed. The
		/// result is cast with as, so a reply of any other type comes back as null rather than
		/// raising an error.
		/// </summary>
		public static global::Contracts.Data.PagedResults<global::Contracts.Data.IssueTracking.IssueTicket> GetIssuesForFile(global::Contracts.Data.EntityID file_id, global::Contracts.Databases.IDatabase db, global::Contracts.Data.IssueTracking.IssueTicketSearchParameters search_parameters = null)
		{
			try
			{
				System.Object[] __params = 
				{     
					file_id, db, search_parameters				};
				return global::SynergyServerScripting.Executor.Run("SynergyServer.Entities.IssueTracking.IssueTicket", "GetIssuesForFile", new System.Type[] { typeof(global::Contracts.Data.EntityID), typeof(global::Contracts.Databases.IDatabase), typeof(global::Contracts.Data.IssueTracking.IssueTicketSearchParameters) }, __params) as global::Contracts.Data.PagedResults<global::Contracts.Data.IssueTracking.IssueTicket>;;
			}
			catch (System.Exception ex)
			{
				// Only ex.Message is carried into the new exception, without the original
				// exception's type or stack trace, so callers see a plain Exception for every
				// failure.
				throw new System.Exception("Unable to run scripted method IssueTicket::GetIssuesForFile, Error :-"  + ex.Message);
			}
		}

		/// <summary>
		/// Unlike GetIssuesForFile this also takes user_id, placed second, so __params and the Type
		/// array must both keep the order job_id, user_id, db, search_parameters for them to line
		/// up.
		/// </summary>
		public static global::Contracts.Data.PagedResults<global::Contracts.Data.IssueTracking.IssueTicket> GetIssuesForJob(global::Contracts.Data.EntityID job_id, global::Contracts.Data.EntityID user_id, global::Contracts.Databases.IDatabase db, global::Contracts.Data.IssueTracking.IssueTicketSearchParameters search_parameters = null)
		{
			try
			{
				System.Object[] __params = 
				{     
					job_id, user_id, db, search_parameters				};
				return global::SynergyServerScripting.Executor.Run("SynergyServer.Entities.IssueTracking.IssueTicket", "GetIssuesForJob", new System.Type[] { typeof(global::Contracts.Data.EntityID), typeof(global::Contracts.Data.EntityID), typeof(global::Contracts.Databases.IDatabase), typeof(global::Contracts.Data.IssueTracking.IssueTicketSearchParameters) }, __params) as global::Contracts.Data.PagedResults<global::Contracts.Data.IssueTracking.IssueTicket>;;
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Unable to run scripted method IssueTicket::GetIssuesForJob, Error :-"  + ex.Message);
			}
		}

		/// <summary>
		/// No file, job or folder narrows this query; only user_id, db and the optional
		/// search_parameters are forwarded.
		/// </summary>
		public static global::Contracts.Data.PagedResults<global::Contracts.Data.IssueTracking.IssueTicket> GetAllIssues(global::Contracts.Data.EntityID user_id, global::Contracts.Databases.IDatabase db, global::Contracts.Data.IssueTracking.IssueTicketSearchParameters search_parameters = null)
		{
			try
			{
				System.Object[] __params = 
				{     
					user_id, db, search_parameters				};
				return global::SynergyServerScripting.Executor.Run("SynergyServer.Entities.IssueTracking.IssueTicket", "GetAllIssues", new System.Type[] { typeof(global::Contracts.Data.EntityID), typeof(global::Contracts.Databases.IDatabase), typeof(global::Contracts.Data.IssueTracking.IssueTicketSearchParameters) }, __params) as global::Contracts.Data.PagedResults<global::Contracts.Data.IssueTracking.IssueTicket>;;
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Unable to run scripted method IssueTicket::GetAllIssues, Error :-"  + ex.Message);
			}
		}

		/// <summary>
		/// search_parameters has no default here, and get_all is a required fifth argument; both
		/// are forwarded unchanged, with get_all last in both arrays.
		/// </summary>
		public static global::Contracts.Data.PagedResults<global::Contracts.Data.IssueTracking.IssueTicket> GetIssuesForFolder(global::Contracts.Data.EntityID folder_id, global::Contracts.Data.EntityID user_id, global::Contracts.Databases.IDatabase db, global::Contracts.Data.IssueTracking.IssueTicketSearchParameters search_parameters, System.Boolean get_all)
		{
			try
			{
				System.Object[] __params = 
				{     
					folder_id, user_id, db, search_parameters, get_all				};
				return global::SynergyServerScripting.Executor.Run("SynergyServer.Entities.IssueTracking.IssueTicket", "GetIssuesForFolder", new System.Type[] { typeof(global::Contracts.Data.EntityID), typeof(global::Contracts.Data.EntityID), typeof(global::Contracts.Databases.IDatabase), typeof(global::Contracts.Data.IssueTracking.IssueTicketSearchParameters), typeof(System.Boolean) }, __params) as global::Contracts.Data.PagedResults<global::Contracts.Data.IssueTracking.IssueTicket>;;
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Unable to run scripted method IssueTicket::GetIssuesForFolder, Error :-"  + ex.Message);
			}
		}

		/// <summary>
		/// Has the same shape as GetIssuesForFolder, with td_project_id first. Any change to the
		/// argument list must be made at the same position in __params and in the Type array.
		/// </summary>
		public static global::Contracts.Data.PagedResults<global::Contracts.Data.IssueTracking.IssueTicket> GetIssuesForTDProject(global::Contracts.Data.EntityID td_project_id, global::Contracts.Data.EntityID user_id, global::Contracts.Databases.IDatabase db, global::Contracts.Data.IssueTracking.IssueTicketSearchParameters search_parameters, System.Boolean get_all)
		{
			try
			{
				System.Object[] __params = 
				{     
					td_project_id, user_id, db, search_parameters, get_all				};
				return global::SynergyServerScripting.Executor.Run("SynergyServer.Entities.IssueTracking.IssueTicket", "GetIssuesForTDProject", new System.Type[] { typeof(global::Contracts.Data.EntityID), typeof(global::Contracts.Data.EntityID), typeof(global::Contracts.Databases.IDatabase), typeof(global::Contracts.Data.IssueTracking.IssueTicketSearchParameters), typeof(System.Boolean) }, __params) as global::Contracts.Data.PagedResults<global::Contracts.Data.IssueTracking.IssueTicket>;;
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Unable to run scripted method IssueTicket::GetIssuesForTDProject, Error :-"  + ex.Message);
			}
		}

        /// <summary>
        /// Although declared on IssueTicket, this call names
        /// SynergyServer.Entities.IssueTracking.IssueTicketType as its target class, and its error
        /// message says IssueTicketType too.
        /// </summary>
        public static System.Collections.Generic.List<global::Contracts.Data.AttributeInfo> GetAttributesForIssueType(
            global::Contracts.Data.EntityID ticket_type_id,
            global::Contracts.Databases.IDatabase db)
        {
            try
            {
                System.Object[] __params =
                {
                    ticket_type_id, db
                };
                return global::SynergyServerScripting.Executor.Run("SynergyServer.Entities.IssueTracking.IssueTicketType", "GetAttributesForIssueType", new System.Type[] { typeof(global::Contracts.Data.EntityID), typeof(global::Contracts.Databases.IDatabase) }, __params) as System.Collections.Generic.List<global::Contracts.Data.AttributeInfo>; ;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Unable to run scripted method IssueTicketType::GetAttributesForIssueType, Error :-" + ex.Message);
            }
        }

        /// <summary>
        /// Looks up a ticket type by its name string, also routed to the IssueTicketType target. A
        /// reply that is not an IssueTicketType comes back as null through the as cast.
        /// </summary>
        public static global::Contracts.Data.IssueTracking.IssueTicketType GetIssueTicketType(
            string name,
            global::Contracts.Databases.IDatabase db)
        {
            try
            {
                System.Object[] __params =
                {
                    name, db
                };
                return global::SynergyServerScripting.Executor.Run("SynergyServer.Entities.IssueTracking.IssueTicketType", "GetIssueTicketType", new System.Type[] { typeof(string), typeof(global::Contracts.Databases.IDatabase) }, __params) as global::Contracts.Data.IssueTracking.IssueTicketType; ;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Unable to run scripted method IssueTicketType::GetIssueTicketType, Error :-" + ex.Message);
            }
        }

        /// <summary>
        /// Here db sits second and include_details third, an order that differs from the query
        /// methods; both arrays must keep it.
        /// </summary>
        public static global::Contracts.Data.IssueTracking.IssueTicket GetIssue(
            global::Contracts.Data.EntityID ticket_id,
            global::Contracts.Databases.IDatabase db, 
            bool include_details)
        {
            try
            {
                System.Object[] __params =
                {
                    ticket_id, db, include_details
                };
                return global::SynergyServerScripting.Executor.Run("SynergyServer.Entities.IssueTracking.IssueTicket", "GetIssue", new System.Type[] { typeof(global::Contracts.Data.EntityID), typeof(global::Contracts.Databases.IDatabase), typeof(bool) }, __params) as global::Contracts.Data.IssueTracking.IssueTicket; ;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Unable to run scripted method IssueTicket::GetIssue, Error :-" + ex.Message);
            }
        }

        /// <summary>
        /// The reply is unboxed with a direct (bool) cast inside the try. A null or non-bool reply
        /// therefore raises an exception, which the catch turns into the usual wrapped Exception
        /// rather than a false result.
        /// </summary>
        public static bool CanUserAccess(
            global::Contracts.Data.EntityID contact_id,
            global::Contracts.Data.IssueTracking.IssueTicket ticket, 
            bool user_needs_edit, 
            global::Contracts.Databases.IDatabase db)
        {
            try
            {
                System.Object[] __params =
                {
                    contact_id, ticket, user_needs_edit, db
                };
                return (bool)global::SynergyServerScripting.Executor.Run("SynergyServer.Entities.IssueTracking.IssueTicket", "CanUserAccess", new System.Type[] { typeof(global::Contracts.Data.EntityID), typeof(global::Contracts.Data.IssueTracking.IssueTicket), typeof(bool), typeof(global::Contracts.Databases.IDatabase) }, __params); ;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Unable to run scripted method IssueTicket::CanUserAccess, Error :-" + ex.Message);
            }
        }


        /// <summary>
        /// Takes the ticket object itself rather than its ID and forwards it with db. Attributes
        /// come back as a list of AttributeInfo, or as null if the reply is of another type.
        /// </summary>
        public static System.Collections.Generic.List<global::Contracts.Data.AttributeInfo> GetAttributesForIssue(
            global::Contracts.Data.IssueTracking.IssueTicket ticket,
            global::Contracts.Databases.IDatabase db)
        {
            try
            {
                System.Object[] __params =
                {
                    ticket, db
                };
                return global::SynergyServerScripting.Executor.Run("SynergyServer.Entities.IssueTracking.IssueTicket", "GetAttributesForIssue", new System.Type[] { typeof(global::Contracts.Data.IssueTracking.IssueTicket), typeof(global::Contracts.Databases.IDatabase) }, __params) as System.Collections.Generic.List<global::Contracts.Data.AttributeInfo>; ;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Unable to run scripted method IssueTicket::GetAttributesForIssue, Error :-" + ex.Message);
            }
        }
    }
}
