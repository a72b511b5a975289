/*
 * Describes one bulk download job as a data contract: job, event and process ids, the list of
 * transfers with their mode, the total byte count, and flags for checks, grouping and managed
 * folders.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.ServiceContracts
{
    [DataContract]
    public class BulkDownloadRequest
    {
        [DataMember]
        public Guid job_id;

        [DataMember]
        public long event_id;

        [DataMember]
        public bool managed_folder;

        [DataMember]
        public long total_bytes;

        [DataMember]
        public bool do_checks;

        [DataMember]
        public Data.DataTransferMode mode;

        [DataMember]
        public bool group_transfers;

        [DataMember]
        public List<Data.TransferData> bulk_transfers;

        [DataMember]
        public Guid process_id;

        /// <summary>
        /// The span and trace ids travel as plain strings.
        /// </summary>
        [DataMember]
        public string span_id;

        [DataMember]
        public string trace_id;

    }
}
