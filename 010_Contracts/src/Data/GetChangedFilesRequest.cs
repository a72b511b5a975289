/*
 * Data contract for a changed-files query: a start time, a folder ID, a job ID and an IsRecursive
 * flag, all serialized.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Data
{
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class GetChangedFilesRequest
    {
        [DataMember]
        public DateTime StartDateTime { get; set; }

        [DataMember]
        public Boolean IsRecursive { get; set; }

        [DataMember]
        public EntityID FolderId { get; set; }

        [DataMember]
        public EntityID JobId { get; set; }
    }
}
