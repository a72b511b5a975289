/*
 * Fetches job usage records for a date window through scripted methods on the server's job usage
 * type, called through Executor.Run. The four methods differ only in how the window is narrowed:
 * by a set of user and job pairs, by nothing at all, by a set of jobs, or by one user. Each result
 * is cast with as to IEnumerable<JobUsageData>, so a result of any other type reaches the caller
 * as null. Failures are rethrown as a plain Exception carrying only the inner message.
 */
using Contracts.Data;
using Contracts.Databases;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace SynergyServerScripting.Entities
{
	[Obfuscation(
		 Exclude = true,
		 ApplyToMembers = true
	)]
	public static class JobUsage
	{
		public static IEnumerable<JobUsageData> GetJobUsage(HashSet<Tuple<EntityID, EntityID>> user_and_job_ids, DateTime start_date_time, DateTime end_date_time, IDatabase db)
		{
			try
			{
				// The four entries here line up, in order, with the four types in the Type array.
				// The three-argument GetJobUsage below shares the scripted name and differs only
				// by leaving out this set.
				object[] param = { user_and_job_ids, start_date_time, end_date_time, db };
				return Executor.Run("SynergyServer.Entities.JobUsage", "GetJobUsage", new Type[] { typeof(HashSet<Tuple<EntityID, EntityID>>), typeof(DateTime), typeof(DateTime), typeof(IDatabase) }, param) as IEnumerable<JobUsageData>;
			}
			catch (Exception e)
			{
				throw new Exception("Unable to run scripted method User::GetJobUsage, Error :-" + e.Message);
			}
		}

        public static IEnumerable<JobUsageData> GetJobUsage(DateTime start_date_time, DateTime end_date_time, IDatabase db)
        {
            try
            {
                object[] param = { start_date_time, end_date_time, db };
                return Executor.Run("SynergyServer.Entities.JobUsage", "GetJobUsage", new Type[] { typeof(DateTime), typeof(DateTime), typeof(IDatabase) }, param) as IEnumerable<JobUsageData>;
            }
            catch (Exception e)
            {
                throw new Exception("Unable to run scripted method User::GetJobUsage, Error :-" + e.Message);
            }
        }

        public static IEnumerable<JobUsageData> GetUsageForJobs(IEnumerable<EntityID> job_ids, DateTime start_date_time, DateTime end_date_time, IDatabase db)
        {
            try
            {
                object[] param = { job_ids, start_date_time, end_date_time, db };
                // The Type array lists IEnumerable<EntityID>, the declared type, whatever
                // collection the caller actually passes in job_ids.
                return Executor.Run("SynergyServer.Entities.JobUsage", "GetUsageForJobs", new Type[] { typeof(IEnumerable<EntityID>), typeof(DateTime), typeof(DateTime), typeof(IDatabase) }, param) as IEnumerable<JobUsageData>;
            }
            catch (Exception e)
            {
                throw new Exception("Unable to run scripted method User::GetUsageForJobs, Error :-" + e.Message);
            }
        }

        public static IEnumerable<JobUsageData> GetUsageForUser(EntityID user_id, DateTime start_date_time, DateTime end_date_time, IDatabase db)
        {
            try
            {
                object[] param = { user_id, start_date_time, end_date_time, db };
                return Executor.Run("SynergyServer.Entities.JobUsage", "GetUsageForUser", new Type[] { typeof(EntityID), typeof(DateTime), typeof(DateTime), typeof(IDatabase) }, param) as IEnumerable<JobUsageData>;
            }
            catch (Exception e)
            {
                throw new Exception("Unable to run scripted method User::GetUsageForUser, Error :-" + e.Message);
            }
        }
    }
}
