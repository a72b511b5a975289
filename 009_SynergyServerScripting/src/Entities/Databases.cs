using Contracts.Databases;
using System;
using System.Reflection;

namespace SynergyServerScripting.Entities
{
	/// <summary>
	/// Opens a new connection to the server's database through the scripted server implementation; the caller disposes it.
	/// </summary>
	[Obfuscation(
		 Exclude = true,
		 ApplyToMembers = true
	)]
	public static class Databases
	{
		public static IDatabase Create()
		{
			try
			{
				return Executor.Run("SynergyServer.Entities.Databases", "Create", new Type[] { }, new object[] { }) as IDatabase;
			}
			catch (Exception e)
			{
				throw new Exception("Unable to run scripted method Databases::Create, Error :-" + e.Message);
			}
		}
	}
}
