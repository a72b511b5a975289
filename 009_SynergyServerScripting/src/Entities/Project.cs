using Contracts.Data;
using Contracts.Databases;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace SynergyServerScripting.Entities
{
	/// <summary>
	/// Forwards job (project) calls to the scripted server implementation.
	/// </summary>
	[Obfuscation(
		 Exclude = true,
		 ApplyToMembers = true
	)]
	public static class Project
	{
		public static Dictionary<EntityID, List<Tuple<EntityID, AttributeValue>>> GetProjectAttributeValues(HashSet<EntityID> job_ids, HashSet<EntityID> attribute_ids, IDatabase db)
		{
			try
			{
				object[] param = { job_ids, attribute_ids, db };
				return Executor.Run("SynergyServer.Entities.Project", "GetProjectAttributeValues", new Type[] { typeof(HashSet<EntityID>), typeof(HashSet<EntityID>), typeof(IDatabase) }, param) as Dictionary<EntityID, List<Tuple<EntityID, AttributeValue>>>;
			}
			catch (Exception e)
			{
				throw new Exception("Unable to run scripted method Project::GetProjectAttributeValues, Error :-" + e.Message);
			}
		}
	}
}
