/*
 * Describes a link from an owner to another entity, carrying the shared association metadata in
 * the base and the linked object in a typed subclass. The abstract ID and type getters are exposed
 * to JSON under fixed names, so clients can identify the linked entity without knowing the
 * subclass. GetAssociatedEntityObject gives untyped access to the same payload.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Data {
    /// <summary>
    /// Eight subclasses are registered for DataContract deserialization; the JSON side relies on
    /// the custom converter instead.
    /// </summary>
    [DataContract]
    [KnownType(typeof(AssociatedFileEntity))]
    [KnownType(typeof(AssociatedFolderEntity))]
    [KnownType(typeof(AssociatedTaskEntity))]
    [KnownType(typeof(AssociatedProjectEntity))]
    [KnownType(typeof(AssociatedTDProjectEntity))]
    [KnownType(typeof(AssociatedContactEntity))]
    [KnownType(typeof(AssociatedIssueTicketEntity))]
    [KnownType(typeof(AssociatedCompanyEntity))]
    [Newtonsoft.Json.JsonConverter(typeof(Converters.AssociatedEntityJsonConverter))]
    public abstract class AssociatedEntity {
        [DataMember]
        public DateTime association_date_utc;
        /// <summary>
        /// path and description start as empty strings when the object is built with new.
        /// </summary>
        [DataMember]
        public String path = "";
        [DataMember]
        public String description = "";
        [DataMember]
        public EntityID created_by;
        [DataMember]
        public bool has_access;
        /// <summary>
        /// Only Json.NET sees this computed value, because it carries JsonProperty and not
        /// DataMember.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("associated_id")]
        public abstract EntityID AssociatedEntityID { get; }
        [Newtonsoft.Json.JsonProperty("associated_type")]
        public abstract EntityType AssociatedEntityType { get; }

        /// <summary>
        /// Returns the same object held in assoc_entity, typed as Object.
        /// </summary>
        public abstract Object GetAssociatedEntityObject();
    }
    [DataContract]
    public class AssociatedFileEntity : AssociatedEntity {
        [DataMember]
        public FileInfo assoc_entity;
        public override EntityID AssociatedEntityID {
            // Reads through assoc_entity without a null check, so the payload must be set before
            // the ID is read.
            get { return assoc_entity.file_id; }
        }
        public override EntityType AssociatedEntityType {
            get { return EntityType.File; }
        }
        public override Object GetAssociatedEntityObject() {
            return assoc_entity;
        }
    }

    [DataContract]
    public class AssociatedTDProjectEntity : AssociatedEntity {
        [DataMember]
        public TDProjectInfo assoc_entity;
        public override EntityID AssociatedEntityID {
            get { return assoc_entity.id; }
        }
        public override EntityType AssociatedEntityType {
            get { return EntityType.TDProject; }
        }
        public override Object GetAssociatedEntityObject() {
            return assoc_entity;
        }
    }

    [DataContract]
    public class AssociatedFolderEntity : AssociatedEntity {
        [DataMember]
        public ProjectFolder assoc_entity;
        public override EntityID AssociatedEntityID {
            get { return assoc_entity.folder_id; }
        }
        public override EntityType AssociatedEntityType {
            get { return EntityType.Folder; }
        }
        public override Object GetAssociatedEntityObject() {
            return assoc_entity;
        }
    }
}
