/*
 * Looks up a scripted report by its Guid through the server's script manager, using Executor.Run,
 * and returns it as IBaseReport, or null when the result is another type.
 */
using Contracts.Data;
using Contracts.Databases;
using System;
using System.Reflection;

namespace SynergyServerScripting.Entities
{
	[Obfuscation(
		 Exclude = true,
		 ApplyToMembers = true
	)]
	public static class Report
	{
		public static IBaseReport GetScriptedReport(Guid guid)
		{
			try
			{
				object[] param = { guid };
				return Executor.Run("SynergyServer.ScriptManager", "GetScriptedReport", new Type[] { typeof(Guid) }, param) as IBaseReport;
			}
			catch (Exception e)
			{
				throw new Exception("Unable to run scripted method ScriptManager::GetScriptedReport, Error :-" + e.Message);
			}
		}
	}
}
