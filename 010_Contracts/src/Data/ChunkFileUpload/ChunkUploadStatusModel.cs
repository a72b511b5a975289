/*
 * Serializable result of a chunked upload step: a status value plus a text message, both exposed
 * as data contract members.
 */
using Contracts.Data;

using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data.ChunkFileUpload {
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DataContract]
    public class ChunkUploadStatusModel {
        [DataMember]
        public ChunkUploadStatus Status { get; set; }
        [DataMember]
        public string StatusMessage { get; set; }
    }
}
