using Contracts.Data;
using Contracts.Databases;

namespace SynergyServerScripting
{
    /// <summary>
    /// This interface can be implemented in order to be notified when your tool is both installed and 
    /// upgraded in Synergy.
    /// </summary>
    public interface IInstallable
    {
        /// <summary>
        /// Called when the report is loaded into Synergy for the first time.
        /// </summary>
        /// <param name="user_id">The Id of the user (either system or web).</param>
        /// <param name="db">The database that the report was loaded into.</param>
        void Install(EntityID user_id, IDatabase db);

        /// <summary>
        /// Called when the report is being upgraded in the Synergy database.
        /// </summary>
        /// <param name="user_id">The Id of the user (either system or web).</param>
        /// <param name="db">The database that the report was upgraded in.</param>
        void Upgrade(EntityID user_id, IDatabase db);
    }
}
