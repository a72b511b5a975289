using System.Collections.Generic;
using Contracts.Data;

namespace Contracts.ServiceContracts
{
    public interface IUserService
    {
        /// <summary>
        /// Checks if the given user is locked or not.
        /// </summary>
        /// <param name="user_id">ID of the user to check</param>
        /// <returns>True if the user is locked, false if they aren't</returns>
        bool IsUserLocked(EntityID user_id);
        /// <summary>
        /// Checks if the user with the given id belongs to the admin role or not.
        /// </summary>
        bool IsUserAdmin(EntityID user_id);
        /// <summary>
        /// Returns the IDs of every user with the system admin role.
        /// </summary>
        List<EntityID> GetAllSystemAdminUserIDs();
        /// <summary>
        /// An identity is matched within the server given by server_id.
        /// </summary>
        EntityID GetUserID(string identity, ServerID server_id);
        /// <summary>
        /// If read only web user then return true
        /// </summary>
        bool IsReadOnlyWebUser(EntityID user_id);
    }
}
