/*
 * Defines the payloads for an issued file registry: downloading issued files and transmittals,
 * moving and deleting file sets and set types, emailing notifications, issuing new or existing
 * sets, modifying a set's contents, and setting prompt or required attributes. Files and
 * recipients are keyed by EntityID, either in dictionaries and sets that hold each id once or in
 * lists of pairs that may repeat an id. Defaults from field initializers, such as
 * include_transmittal true or empty names, apply to instances built in code.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.IssuedFileRegistry
{
    [DataContractAttribute]
    public class DownloadIssuedFilesEventData : EventData
    {
        [DataMember]
        public EntityID Issue_id;
        /// <summary>
        /// Maps file ids to paths. A Dictionary holds one path per id and throws on a second Add of
        /// the same id.
        /// </summary>
        [DataMember]
        public Dictionary<EntityID, string> file_path_list = null;
        /// <summary>
        /// Defaults to true, so a request built in code includes the transmittal unless it is set
        /// false. If the request is read back by DataContractSerializer, which skips initializers,
        /// a missing member reads as false.
        /// </summary>
        [DataMember]
        public bool include_transmittal = true;
    }

    [DataContract]
    public class DownloadTransmittalFileEventData : EventData
    {
        [DataMember]
        public EntityID issue_id;
        [DataMember]
        public IssuedFileSet set;
    }

    [DataContract]
    public class MoveIssuedFileSetEventData : EventData
    {
        [DataMember]
        public EntityID file_set_id;
        [DataMember]
        public EntityID dest_set_type_id;
    }

    [DataContractAttribute]
    public class DeleteIssuedFileSetEventData : EventData
    {
        [DataMember]
        public EntityID set_id;
    }

    [DataContractAttribute]
    public class IssueFileSetNotifyByEmailEventData : EventData
    {
        [DataMember]
        public EntityID set_id;
        /// <summary>
        /// Holds a list of pairs, so one recipient id may appear with more than one send mode,
        /// unlike the dictionary in IssueExistingFileSetEventData.
        /// </summary>
        [DataMember]
        public List<System.Tuple<EntityID, IssueSendMode>> issue_to;
        [DataMember]
        public IssueByEmail email_details;
    }

    [DataContract]
    public class MoveAllIssuedFileSetsEventData : EventData
    {
        [DataMember]
        public EntityID set_type_id;
        [DataMember]
        public EntityID dest_set_type_id;
        [DataMember]
        public string dest_job_set_type_name = null;
    }

    [DataContract]
    public class DeleteIssuedFileSetTypeEventData : EventData
    {
        [DataMember]
        public EntityID set_type_id;
    }

    [DataContractAttribute]
    public class SetPromptAttributesEventData : EventData
    {
        /// <summary>
        /// Uses a HashSet, so each attribute id is held once according to EntityID's equality.
        /// </summary>
        [DataMember]
        public HashSet<EntityID> attributes;
    }

    /// <summary>
    /// Carries the set type id with its project, name and description. Name and description start
    /// empty rather than null.
    /// </summary>
    [DataContract]
    public class IssuedFileRegistrySetTypeEventData : EventData
    {
        [DataMember]
        public EntityID set_type_id;
        [DataMember]
        public EntityID project_id;
        [DataMember]
        public string name = "";
        [DataMember]
        public string description = "";
    }

    [DataContract]
    public class IssueExistingFileSetEventData : EventData
    {
        [DataMember]
        public EntityID set_id;
        [DataMember]
        public AttributeValueCollection attrib_vals;
        /// <summary>
        /// Holds one send mode per recipient id, because a dictionary cannot repeat a key.
        /// </summary>
        [DataMember]
        public Dictionary<EntityID, IssueSendMode> issue_to;
        [DataMember]
        public IssueAction action;
        [DataMember]
        public List<EntityID> issue_receipt;
        [DataMember]
        public bool send_email_as_me;
        [DataMember]
        public int version = -1;
        [DataMember]
        public bool include_transmittal = true;
    }

    [DataContractAttribute]
    public class IssueNewFileSetEventData : EventData
    {
        [DataMember]
        public EntityID project_id;
        [DataMember]
        public EntityID type_id;
        /// <summary>
        /// Gives one version number per file id, since dictionary keys are unique.
        /// </summary>
        [DataMember]
        public Dictionary<EntityID, int> file_versions;
        [DataMember]
        public AttributeValueCollection attrib_vals;
        [DataMember]
        // issue_to is no longer used as IssueNewFileSetEvent only creates issued file sets and doesn't issue the files
        [System.Obsolete("issue_to is no longer used as IssueNewFileSetEvent only creates issued file sets and doesn't issue the files")]
        public Dictionary<EntityID, IssueSendMode> issue_to;
        [DataMember]
        public IssueStructure structure;
        [DataMember]
        public bool add_all_referenced_files;
        [DataMember]
        public string name = "";
        [DataMember]
        public string description = "";
    }

    [DataContract]
    public class ModifyFileSetEventData : EventData
    {
        [DataMember]
        public EntityID file_set_id;
        /// <summary>
        /// Holds pairs of a file id and a number. A list can name the same id twice, for example
        /// the same file with two different numbers.
        /// </summary>
        [DataMember]
        public List<System.Tuple<EntityID, int>> files_to_add;
        [DataMember]
        public List<System.Tuple<EntityID, int>> files_to_remove;
        [DataMember]
        public IssueStructure structure;
        [DataMember]
        public bool add_all_referenced_files;
        [DataMember]
        public string name = "";
        [DataMember]
        public string description = "";

        /// <summary>
        /// This describes the specific modification that was made to the file set. For example if files were added/removed or the file set was replaced with a new version.
        /// </summary>
        [DataMember]
        public string modify_description = "";
    }

    [DataContract]
    public class SetRequiredAttributesEventData : EventData
    {
        [DataMember]
        public List<AttributeInfo> attributes;
    }
}
