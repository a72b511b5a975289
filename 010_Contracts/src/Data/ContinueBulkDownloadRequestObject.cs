using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// Used to transfer information to the server on clients which are bulk downloading (via the Legacy Download manager)
    /// but with a limitation that each call cannot have more than 200 ids to prevent WCF errors
    /// </summary>
    [DataContract]
    public class ContinueBulkDownloadRequestObject
    {
        /// <summary>
        /// Stores the caller's set itself, not a copy, so later changes to it show in this object.
        /// </summary>
        public ContinueBulkDownloadRequestObject( Guid job_id, HashSet<EntityID> skip_ids, string trace_id, string span_id )
        {
            this.job_id = job_id;
            this.skip_ids = skip_ids;
            this.trace_id = trace_id;
            this.span_id = span_id;
        }

        /// <summary>
        /// Leaves every member at its default; skip_ids stays null.
        /// </summary>
        public ContinueBulkDownloadRequestObject()
        {
        }

        [DataMember]
        public Guid job_id;
        [DataMember]
        public HashSet<EntityID> skip_ids;
        [DataMember]
        public string trace_id;
        [DataMember]
        public string span_id;
    }
}
