/*
 * Forwards issue ticket type lookups to scripted methods of the same names on the server-side
 * issue tracking type, through Executor.Run. Each method packs its arguments into an object array
 * and passes a Type array listing their types in the same order. It casts the result back with as,
 * so a result of another type comes back as null instead of throwing. Any exception from the call
 * is replaced by a plain Exception whose message names the scripted method and carries only the
 * original message. The methods share no state and can be called in any order.
 */
using System;
using System.Collections.Generic;
using Contracts.Data;
using Contracts.Databases;

namespace SynergyServerScripting.Entities
{
    public class IssueTicketType
    {
        public static Contracts.Data.IssueTracking.IssueTicketType GetIssueTicketType(EntityID issue_type_id, IDatabase db)
        {
            try
            {
                // param and the Type array are positional pairs: entry 0 is the EntityID and entry
                // 1 is the database.
                object[] param = { issue_type_id, db };
                return Executor.Run("SynergyServer.Entities.IssueTracking.IssueTicketType", "GetIssueTicketType", new Type[] { typeof(EntityID), typeof(IDatabase) }, param) as Contracts.Data.IssueTracking.IssueTicketType;
            }
            catch (Exception e)
            {
                throw new Exception("Unable to run scripted method IssueTicketType::GetIssueTicketType, Error :-" + e.Message);
            }
        }

        public static List<Contracts.Data.AttributeInfo> GetAttributesForIssueType(EntityID ticket_type_id, IDatabase db)
        {
            try
            {
                object[] param = { ticket_type_id, db };
                return Executor.Run("SynergyServer.Entities.IssueTracking.IssueTicketType", "GetAttributesForIssueType", new Type[] { typeof(EntityID), typeof(IDatabase) }, param) as List<AttributeInfo>;
            }
            catch (Exception e)
            {
                throw new Exception("Unable to run scripted method IssueTicketType::GetAttributesForIssueType, Error :-" + e.Message);
            }
        }

        public static List<Contracts.Data.IssueTracking.IssueTicketTypeStatusTime> GetIssueTicketTypeStatusTimeForIssues(List<EntityID> issue_ids, IDatabase db)
        {
            try
            {
                object[] param = { issue_ids, db };
                return Executor.Run("SynergyServer.Entities.IssueTracking.IssueTicketType", "GetIssueTicketTypeStatusTimeForIssues", new Type[] { typeof(List<EntityID>), typeof(IDatabase) }, param) as List<Contracts.Data.IssueTracking.IssueTicketTypeStatusTime>;
            }
            catch (Exception e)
            {
                throw new Exception("Unable to run scripted method IssueTicketType::GetIssueTicketTypeStatusTimeForIssues, Error :-" + e.Message);
            }
        }

		/// <summary>
		/// This shares the scripted method name GetIssueTicketType with the EntityID overload
		/// above. The only thing that tells the two calls apart is the Type array, which has string
		/// in place of EntityID.
		/// </summary>
		public static Contracts.Data.IssueTracking.IssueTicketType GetIssueTicketType(string name, IDatabase db)
        {
            try
            {
                object[] param = { name, db };
                return Executor.Run("SynergyServer.Entities.IssueTracking.IssueTicketType", "GetIssueTicketType", new Type[] { typeof(string), typeof(IDatabase) }, param) as Contracts.Data.IssueTracking.IssueTicketType;
            }
            catch (Exception e)
            {
                throw new Exception("Unable to run scripted method IssueTicketType::GetAttributesForIssueType, Error :-" + e.Message);
            }
        }
        public static List<Contracts.Data.IssueTracking.IssueTicketTypeStatus> GetIssueTicketTypeStatusListForIssueTicketType(EntityID issue_type_id, IDatabase db, bool include_attributes = false)
        {
            try
            {
                // include_attributes always goes into param, even when the caller leaves it at its
                // default of false, so the scripted method always receives three arguments.
                object[] param = { issue_type_id, db, include_attributes };
                
                return Executor.Run("SynergyServer.Entities.IssueTracking.IssueTicketType", "GetIssueTicketTypeStatusListForIssueTicketType", new Type[] { typeof(EntityID), typeof(IDatabase), typeof(bool) }, param) as List<Contracts.Data.IssueTracking.IssueTicketTypeStatus>;
            }
            catch (Exception e)
            {
                throw new Exception("Unable to run scripted method IssueTicketType::GetIssueTicketTypeStatusListForIssueTicketType, Error :-" + e.Message);
            }
        }
    }
}
