/*
 * Checks in a TD project, with change data, task updates, a description, a transfer mode and an
 * option to keep the project checked out.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;
using Contracts.Events.Files;

namespace Contracts.Events.TDProjects
{
    [DataContract]
    public class CheckInTDProjectEventData : EventData
    {
        [DataMember]
        public EntityID project_id;

        [DataMember]
        public bool keep_check_out;

        [DataMember]
        public List<ChangeData> change_data = new List<ChangeData>();

        [DataMember]
        public List<TaskUpdate> task_updates;

        [DataMember]
        public string description = string.Empty;

        [DataMember]
        public DataTransferMode mode;

        [DataMember]
        public long local_zip_event_id = -1;
    }

    /// <summary>
    /// Adds no members, so only its distinct type separates it from the base payload.
    /// </summary>
    [DataContract]
    public class ServerOnlyCheckInTDProjectEventData : CheckInTDProjectEventData { }

}
