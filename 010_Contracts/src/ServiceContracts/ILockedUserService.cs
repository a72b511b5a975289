using Contracts.Data;

namespace Contracts.ServiceContracts
{
    /// <summary>
    /// Service to check if users are locked or not
    /// </summary>
    public interface ILockedUserService
    {
        /// <summary>
        /// Checks if the user is locked, so that further operations can be blocked for the user. 
        /// </summary>
        /// <param name="user_id">The user to check for lock status</param>
        /// <returns>true is user is locked,false otherwise.</returns>
        bool IsUserLocked(EntityID user_id);
    }
}
