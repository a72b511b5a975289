/*
 * Records and reads license history through scripted methods on the server's license history type,
 * each reached through Executor.Run. LogLicenseHistory writes a LicenseInfo and discards whatever
 * the call returns. The three readers cast their results with as, so an unexpected result type
 * gives null. GetCurrentLicenseStatus needs only the database, while the others take a single
 * point in time or a start and end pair.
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
	public static class LicenseHistory
	{

		public static void LogLicenseHistory(LicenseInfo license_info, IDatabase db) 
		{
			try
			{
				object[] param = { license_info, db };
				// The return value of Executor.Run is ignored, so failure is signalled only by an
				// exception, which is rewrapped below.
				Executor.Run("SynergyServer.Entities.LicenseHistory", "LogLicenseHistory", new Type[] { typeof(LicenseInfo), typeof(IDatabase) }, param);
				return;
			}
			catch (Exception e)
			{
				throw new Exception("Unable to run scripted method LicenseHistory::LogLicenseHistory, Error :-" + e.Message);
			}
		}

		public static List<LicenseLogInfo> GetLicenseLogsWithinDateRange(DateTime start, DateTime end, IDatabase db)
		{
			try
			{
				// start and end are passed in that order, matching the two DateTime entries of the
				// Type array. Nothing here checks that start comes before end.
				object[] param = { start, end, db };
				return Executor.Run("SynergyServer.Entities.LicenseHistory", "GetLicenseLogsWithinDateRange", new Type[] { typeof(System.DateTime), typeof(System.DateTime), typeof(IDatabase) }, param) as List<LicenseLogInfo>;
			}
			catch (Exception e)
			{
				throw new Exception("Unable to run scripted method LicenseHistory::GetLicenseLogsWithinDateRange, Error :-" + e.Message);
			}
		}

		public static LicenseLogInfo GetLicenseStatusAtAGivenDateTime(DateTime date_time, IDatabase db)
		{
			try
			{
				object[] param = { date_time, db };
				return Executor.Run("SynergyServer.Entities.LicenseHistory", "GetLicenseStatusAtAGivenDateTime", new Type[] { typeof(System.DateTime), typeof(IDatabase) }, param) as LicenseLogInfo;
			}
			catch (Exception e)
			{
				throw new Exception("Unable to run scripted method LicenseHistory::GetLicenseStatusAtAGivenDateTime, Error :-" + e.Message);
			}
		}

		public static LicenseLogInfo GetCurrentLicenseStatus(IDatabase db)
		{
			try
			{
				object[] param = { db };
				return Executor.Run("SynergyServer.Entities.LicenseHistory", "GetCurrentLicenseStatus", new Type[] { typeof(IDatabase) }, param) as LicenseLogInfo;
			}
			catch (Exception e)
			{
				throw new Exception("Unable to run scripted method LicenseHistory::GetCurrentLicenseStatus, Error :-" + e.Message);
			}
		}
	}
}
