using Contracts.Data;
using Contracts.Databases;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace SynergyServerScripting.Entities
{
	/// <summary>
	/// Forwards server-wide calls (settings, the server log, simple report formats) to the scripted server implementation.
	/// </summary>
	[Obfuscation(
		 Exclude = true,
		 ApplyToMembers = true
	)]
	public static class Server
	{
		public static string GetSetting(string name)
		{
			try
			{
				object[] param = { name };
				return Executor.Run("SynergyServer.Entities.Server", "GetSetting", new Type[] { typeof(string) }, param) as string;
			}
			catch (Exception e)
			{
				throw new Exception("Unable to run scripted method Server::GetSetting, Error :-" + e.Message);
			}
		}

		public static void LogMessage(string message, LogLevel level)
		{
			try
			{
				object[] param = { message, level };
				Executor.Run("SynergyServer.Entities.Server", "LogMessage", new Type[] { typeof(string), typeof(LogLevel) }, param);
			}
			catch (Exception e)
			{
				throw new Exception("Unable to run scripted method Server::LogMessage, Error :-" + e.Message);
			}
		}

		public static List<SimpleReportFormat> GetSimpleReportFormats(EntityID user_id, SimpleReportType type, IDatabase db)
		{
			try
			{
				object[] param = { user_id, type, db };
				return Executor.Run("SynergyServer.Entities.Server", "GetSimpleReportFormats", new Type[] { typeof(EntityID), typeof(SimpleReportType), typeof(IDatabase) }, param) as List<SimpleReportFormat>;
			}
			catch (Exception e)
			{
				throw new Exception("Unable to run scripted method Server::GetSimpleReportFormats, Error :-" + e.Message);
			}
		}

		public static string GetSimpleReportXSLT(EntityID format_id, IDatabase db)
		{
			try
			{
				object[] param = { format_id, db };
				return Executor.Run("SynergyServer.Entities.Server", "GetSimpleReportXSLT", new Type[] { typeof(EntityID), typeof(IDatabase) }, param) as string;
			}
			catch (Exception e)
			{
				throw new Exception("Unable to run scripted method Server::GetSimpleReportXSLT, Error :-" + e.Message);
			}
		}
	}
}
