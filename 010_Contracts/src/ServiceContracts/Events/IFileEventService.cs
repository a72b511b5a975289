/*
 * Contract that checks in a list of file changes on behalf of one user ID.
 */
using System.Collections.Generic;
using Contracts.Data;
using Contracts.Events.Files;

namespace Contracts.ServiceContracts.Events
{
    public interface IFileEventService
    {
        void CheckInFiles(List<ChangeData> change_data, EntityID user_id);
    }
}
