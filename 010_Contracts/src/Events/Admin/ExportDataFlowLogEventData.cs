/*
 * Serializable event payload asking to export an instance's data-flow log to a named file in a
 * folder, covering a date range or all time, split into files as chosen.
 */
using Contracts.Data;
using System;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
    [DataContract]
    public class ExportDataFlowLogEventData : EventData
    {
        [DataMember]
        public EntityID instance_id;

        [DataMember]
        public string name;

        [DataMember]
        public DateTime start_date;

        [DataMember]
        public DateTime end_date;

        [DataMember]
        public EntityID folder_id;

        [DataMember]
        public string file_name;

        [DataMember]
        public bool all_time;

        /// <summary>
        /// Daily unless the sender sets another separation.
        /// </summary>
        [DataMember]
        public FileSeparation file_structure = FileSeparation.Daily;
    }
}
