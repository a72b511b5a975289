/*
 * Data contract for one changed file: its ID and name, when it changed and the kind of change, and
 * the IDs of the folder and job that contain it.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ChangedFileInfo
    {
        [DataMember]
        public EntityID Id { get; set; }

        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public DateTime ChangeTime { get; set; }

        [DataMember]
        public FileChangeType ChangeType { get; set; }

        [DataMember]
        public EntityID ParentFolderId { get; set; }

        [DataMember]
        public EntityID ParentJobId { get; set; }
    }
}
