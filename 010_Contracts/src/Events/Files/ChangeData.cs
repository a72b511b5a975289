/*
 * Defines change records sent polymorphically as ChangeData, all sharing local_event_id.
 * DataContractSerializer rebuilds the concrete subclass from the KnownType list, while JSON goes
 * through ChangeDataJsonConverter. EndChangeFolderData adds nothing to the base.
 */
using Contracts.Data;
using Contracts.Data.Converters;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
    [DataContract]
    [JsonConverter(typeof(ChangeDataJsonConverter))]
    [KnownType(typeof(ChangeFileData))]
    [KnownType(typeof(ChangeFolderData))]
    [KnownType(typeof(DeleteFolderData))]
    [KnownType(typeof(EndChangeFolderData))]
    public class ChangeData
    {
        [DataMember]
        public long local_event_id;
    }

    [DataContract]
    public class DeleteFolderData : ChangeData
    {
        [DataMember]
        public EntityID folder_id;
    }

    [DataContract]
    public class EndChangeFolderData : ChangeData
    {
    }

    [DataContract]
    public class ChangeFolderData : ChangeData
    {
        [DataMember]
        public string folder_name;

        [DataMember]
        public EntityID parent_folder;

        [DataMember]
        public bool is_delete;

        /// <summary>
        /// Without [DataMember], DataContractSerializer neither writes nor reads this field, so it
        /// is null after a round trip.
        /// </summary>
        public EntityID created_folder_id;
    }

    [DataContract]
    public class ChangeFileData : ChangeData
    {
        /// <summary>
        /// The UtcNow initializers run only when the object is built in code;
        /// DataContractSerializer skips initializers, so a missing member deserializes as
        /// DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime file_creation_utc = DateTime.UtcNow;

        [DataMember]
        public DateTime file_modified_utc = DateTime.UtcNow;

        [DataMember]
        public EntityID file_id;
    
        [DataMember]
        public string file_name;

        [DataMember]
        public EntityID folder_id;

        [DataMember]
        public FileOperation operation;

        [DataMember]
        public FileChangeData change_data;

        [DataMember]
        public string file_location;

        public string destination_location;

        [DataMember]
        public EntityID previous_file_id;

        [DataMember]
        public Dictionary<string, ReferenceChangeData> file_references;

        [DataMember]
        public List<CADLayoutInfo> cad_layouts;

        [DataMember]
        public IEnumerable<TaskUpdate> update_to_dos;

        [DataMember]
        public bool keep_check_out;

        [DataMember]
        public byte[] hash;

        [DataMember]
        public byte[] related_hash;

        /// <summary>
        /// DataContractSerializer also skips this field and destination_location, because neither
        /// has [DataMember].
        /// </summary>
        public EntityID reserved_file_id;
    }
}
