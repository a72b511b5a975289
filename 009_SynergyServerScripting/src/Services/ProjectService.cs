/*
 * Passes job and attribute ID sets straight to Project.GetProjectAttributeValues and returns its
 * per-job attribute values unchanged, behind the IProjectService interface.
 */
using Contracts.Data;
using Contracts.Databases;
using SynergyServerScripting.Entities;
using System;
using System.Collections.Generic;

namespace SynergyServerScripting.Services
{
    public class ProjectService : IProjectService
	{
		public Dictionary<EntityID, List<Tuple<EntityID, AttributeValue>>> GetProjectAttributeValues(HashSet<EntityID> job_ids, HashSet<EntityID> attribute_ids, IDatabase db)
		{
			return Project.GetProjectAttributeValues(job_ids, attribute_ids, db);
		}
	}
}
