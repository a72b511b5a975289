// Stand-in of the server's JobUsage entity: usage rows kept in the stand-in database's JobUsage table.
using System;
using System.Collections.Generic;
using System.Data.Common;
using Contracts.Data;
using Contracts.Databases;

namespace SynergyServer.Entities
{
    public static class JobUsage
    {
        /// <summary>Usage that started within [start, end), oldest first.</summary>
        public static IEnumerable<JobUsageData> GetJobUsage(DateTime start_date_time, DateTime end_date_time, IDatabase db)
        {
            var usage = new List<JobUsageData>();
            using (DbCommand cmd = db.Connection.CreateCommand())
            {
                cmd.CommandText = "SELECT ID, UserID, JobID, StartTimeUtc, Minutes FROM JobUsage WHERE StartTimeUtc >= @start AND StartTimeUtc < @end ORDER BY StartTimeUtc";
                DbParameter p = cmd.CreateParameter(); p.ParameterName = "@start"; p.Value = start_date_time; cmd.Parameters.Add(p);
                p = cmd.CreateParameter(); p.ParameterName = "@end"; p.Value = end_date_time; cmd.Parameters.Add(p);
                using (DbDataReader r = cmd.ExecuteReader())
                    while (r.Read())
                        usage.Add(new JobUsageData
                        {
                            Id = r.GetInt64(0),
                            UserId = new EntityID(r.GetInt64(1), 1),
                            JobId = new EntityID(r.GetInt64(2), 1),
                            StartTimeInUtc = r.GetDateTime(3),
                            Minutes = r.GetInt32(4)
                        });
            }
            return usage;
        }
    }
}
