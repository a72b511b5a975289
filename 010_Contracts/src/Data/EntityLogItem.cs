/*
 * Data contracts for counts of notes and associations attached to projects and files, and for a
 * single log entry about an entity that holds its type, text, change kind, name, time and contact.
 * It also defines a plain message-and-level pair that is not a data contract.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public class ExtraProjectInfo
    {
        [DataMember] public int num_notes = 0;
        [DataMember] public int num_assocs = 0;
    }

    [DataContract]
    public class EntityLogItem
    {
        [DataMember]
        public EntityID target_id;

        /// <summary>
        /// Defaults to File for entries created with new; the caller sets it for other entity
        /// types.
        /// </summary>
        [DataMember]
        public EntityType target_type = EntityType.File;

        [DataMember]
        public string log = "";

        [DataMember]
        public FileChangeType file_change_type;

        [DataMember]
        public string item_name = "";

        [DataMember]
        public DateTime date_time;

        [DataMember]
        public ContactInfo contact;
    }

    [DataContract]
    public class ExtraFileInfo
    {
        [DataMember] public int num_notes = 0;
        [DataMember] public int num_assocs = 0;
        [DataMember] public int num_linked = 0;
        [DataMember] public int num_issue = 0;
        [DataMember] public int num_issue_tickets = 0;
    }

    /// <summary>
    /// Not a data contract, so DataContractSerializer cannot write it as it stands.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class LogMessageEventArgs
    {
        public string Message { get; set; }
        public LogLevel LogLevel { get; set; }
    }
}
