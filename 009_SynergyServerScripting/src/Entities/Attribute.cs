using Contracts.Data;
using Contracts.Databases;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace SynergyServerScripting.Entities
{
	/// <summary>
	/// Forwards attribute calls to the scripted server implementation.
	/// </summary>
	[Obfuscation(
		 Exclude = true,
		 ApplyToMembers = true
	)]
	public static class Attribute
	{
		public static List<Tuple<EntityID, string>> GetAttributeNames(List<EntityID> ids, IDatabase db)
		{
			try
			{
				object[] param = { ids, db };
				return Executor.Run("SynergyServer.Entities.Attribute", "GetAttributeNames", new Type[] { typeof(List<EntityID>), typeof(IDatabase) }, param) as List<Tuple<EntityID, string>>;
			}
			catch (Exception e)
			{
				throw new Exception("Unable to run scripted method Attribute::GetAttributeNames, Error :-" + e.Message);
			}
		}
	}
}
