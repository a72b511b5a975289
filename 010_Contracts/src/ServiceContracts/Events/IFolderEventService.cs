/*
 * Contract for folder events done on behalf of a user: create a folder and return its ID, check a
 * folder in, and check it out.
 */
using Contracts.Data;
using Contracts.Data.DataFlows;

namespace Contracts.ServiceContracts.Events
{
    public interface IFolderEventService
    {
        EntityID CreateFolder(DataFlowFolderCreateModel folder_create_data, EntityID user_id);
        void CheckInFolder(DataFlowFolderCheckInModel folder_check_in_data, EntityID user_id);
        void CheckOutFolder(EntityID folder_id, EntityID user_id);
    }
}
