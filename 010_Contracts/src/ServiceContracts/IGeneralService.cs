using System.Collections.Generic;
using Contracts.Data;
using Contracts.Databases;

namespace Contracts.ServiceContracts
{
    public interface IGeneralService
    {
        /// <summary>
        /// Get basic entity infos in bulk
        /// </summary>
        /// <param name="entities">Dictionary of ID:Type, where Id is the main entity</param>
        /// <returns>List of matched entity infos (ID:Type).  The main ID being the requested ID passed in the input parameter</returns>
        List<EntityInfoLight> GetEntityInfos(Dictionary<EntityID,EntityType> entities, IDatabase db);
    }
}
