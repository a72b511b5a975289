// Stand-in of the server's IssueTicket entity: tickets kept in the stand-in database's IssueTicket table.
using System;
using Contracts.Data;
using Contracts.Databases;

namespace SynergyServer.Entities.IssueTracking
{
    public static class IssueTicket
    {
        /// <summary>The ticket with that id, or null; this stand-in keeps no details beyond the title.</summary>
        public static Contracts.Data.IssueTracking.IssueTicket GetIssue(EntityID ticket_id, IDatabase db, bool include_details)
        {
            IDBCommand cmd = db.CreateCommand("SELECT Title FROM IssueTicket WHERE ID = ?");
            cmd.AddParameter("?", ticket_id);
            object title = cmd.ExecuteScalar();
            if (title == null)
                return null;
            return new Contracts.Data.IssueTracking.IssueTicket { Id = ticket_id, Title = (string)title };
        }
    }
}
