using Contracts.Data;
using Contracts.Databases;
using System;
using System.Collections.Generic;

namespace SynergyServerScripting.Services
{
    /// <summary>
    /// Ids come in as sets, so any duplicates are already collapsed. The result is keyed by job id,
    /// and each job's list holds the requested attribute ids with their values.
    /// </summary>
    public interface IProjectService
    {
     
        /// <summary>
        /// Gets all attributes and their values for each job that is supplied.
        /// </summary>
        /// <param name="job_ids">The job ids set.</param>
        /// <param name="attribute_ids">The attribute ids to extract value.</param>
        /// <param name="db">The database.</param>
        /// <returns>A list containing, for each job, the attributes requested and their values.</returns>
        Dictionary<EntityID, List<Tuple<EntityID, AttributeValue>>> GetProjectAttributeValues(HashSet<EntityID> job_ids, HashSet<EntityID> attribute_ids, IDatabase db);

    }
}
