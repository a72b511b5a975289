using Contracts.Data;
using System;
using System.Reflection;

namespace SynergyServerScripting.Entities
{
	/// <summary>
	/// Forwards scheduled-task calls (the task log) to the scripted server implementation.
	/// </summary>
	[Obfuscation(
		 Exclude = true,
		 ApplyToMembers = true
	)]
	public static class Task
	{
		public static void LogTaskMessage(Guid task_guid, string message, ServerTaskLogLevel level)
		{
			try
			{
				object[] param = { task_guid, message, level };
				Executor.Run("SynergyServer.Entities.Task", "LogTaskMessage", new Type[] { typeof(Guid), typeof(string), typeof(ServerTaskLogLevel) }, param);
			}
			catch (Exception e)
			{
				throw new Exception("Unable to run scripted method Task::LogTaskMessage, Error :-" + e.Message);
			}
		}
	}
}
