/*
 * Writes and reads change history for license pools through scripted methods on the server's
 * license pool history type, each called with Executor.Run. The two writers differ in input: one
 * takes a pool id and the EntityID of the modifier, the other a ready-made LicensePoolLogInfo. The
 * readers return logs for one pool over a date range, one pool's entry at a moment, or a list of
 * entries at a moment. Each result is cast with as, so a wrong result type reads as null.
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
	public static class LicensePoolHistory
	{
		public static void LogLicensePoolHistory(long licence_pool_id, EntityID modified_by, IDatabase db)
		{
			try
			{
				object[] param = { licence_pool_id, modified_by, db };
				// The scripted method's return value is discarded, so success means only that no
				// exception was thrown.
				Executor.Run("SynergyServer.Entities.LicensePoolHistory", "LogLicensePoolHistory", new Type[] { typeof(long), typeof(EntityID), typeof(IDatabase) }, param);
				return;
			}
			catch (Exception e)
			{
				throw new Exception("Unable to run scripted method LicensePoolHistory::LogLicensePoolHistory, Error :-" + e.Message);
			}
		}

		public static void LogGenericPoolHistory(LicensePoolLogInfo info, IDatabase db)
		{
			try
			{
				object[] param = { info, db };
				Executor.Run("SynergyServer.Entities.LicensePoolHistory", "LogGenericPoolHistory", new Type[] { typeof(LicensePoolLogInfo), typeof(IDatabase) }, param);
				return;
			}
			catch (Exception e)
			{
				throw new Exception("Unable to run scripted method LicensePoolHistory::LogGenericPoolHistory, Error :-" + e.Message);
			}
		}

		public static List<LicensePoolLogInfo> GetLicensePoolLogsWithinDateRangeForLicensePool(long license_pool_id, DateTime start, DateTime end, IDatabase db)
		{
			try
			{
				// There are four positional arguments, in the same order as the Type array: pool
				// id, start, end and database.
				object[] param = { license_pool_id, start, end, db };
				return Executor.Run("SynergyServer.Entities.LicensePoolHistory", "GetLicensePoolLogsWithinDateRangeForLicensePool", new Type[] { typeof(long), typeof(DateTime), typeof(DateTime), typeof(IDatabase) }, param) as List<LicensePoolLogInfo>;
			}
			catch (Exception e)
			{
				throw new Exception("Unable to run scripted method LicensePoolHistory::GetLicensePoolLogsWithinDateRangeForLicensePool, Error :-" + e.Message);
			}
		}

		public static LicensePoolLogInfo GetLicensePoolStatusAtAGivenDateTime(long license_pool_id, DateTime date_time, IDatabase db)
		{
			try
			{
				object[] param = { license_pool_id, date_time, db };
				return Executor.Run("SynergyServer.Entities.LicensePoolHistory", "GetLicensePoolStatusAtAGivenDateTime", new Type[] { typeof(long), typeof(DateTime), typeof(IDatabase) }, param) as LicensePoolLogInfo;
			}
			catch (Exception e)
			{
				throw new Exception("Unable to run scripted method LicensePoolHistory::GetLicensePoolStatusAtAGivenDateTime, Error :-" + e.Message);
			}
		}

		public static List<LicensePoolLogInfo> GetLicensePoolStatusesAtAGivenDateTime(DateTime date_time, IDatabase db)
		{
			try
			{
				object[] param = { date_time, db };
				// Unlike the method above, this takes no pool id and returns a List rather than a
				// single LicensePoolLogInfo.
				return Executor.Run("SynergyServer.Entities.LicensePoolHistory", "GetLicensePoolStatusesAtAGivenDateTime", new Type[] { typeof(DateTime), typeof(IDatabase) }, param) as List<LicensePoolLogInfo>;
			}
			catch (Exception e)
			{
				throw new Exception("Unable to run scripted method LicensePoolHistory::GetLicensePoolStatusesAtAGivenDateTime, Error :-" + e.Message);
			}
		}
	}
}
