using Contracts.Data;
using Contracts.Databases;
using System;
using System.Collections.Generic;

namespace SynergyServerScripting.Services
{
    /// <summary>
    /// Each result tuple carries its own id, so match names by id rather than by position in the
    /// list.
    /// </summary>
    public interface IAttributeService
    {

        /// <summary>
        /// Gets a list of attribute names from a list of ids.
        /// </summary>
        /// <param name="ids">The ids of the attribues.</param>
        /// <param name="db">The database.</param>
        /// <returns>A list of tuples containing the id and name.</returns>
        List<Tuple<EntityID, string>> GetAttributeNames(List<EntityID> ids, IDatabase db);
    }
}
