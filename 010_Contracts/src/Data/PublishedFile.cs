/*
 * Data contracts for a published file, for one record of its download tracking, and for an entity
 * to be notified about publishing.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public class PublishedFile
    {
        [DataMember] public System.Guid token = System.Guid.Empty;
        [DataMember] public long publish_id;
        [DataMember] public int version;
        [DataMember] public System.DateTime available_until;
        [DataMember] public ContactInfo published_by;
        /// <summary>
        /// Not a DataMember, so DataContractSerializer neither writes nor reads it.
        /// </summary>
        public EntityID published_by_id;
        [DataMember] public System.DateTime published_on;
        [DataMember] public string display_name;
        [DataMember] public string description = "";
        [DataMember] public bool is_password_protected;
        /// <summary>
        /// Starts at -1 for new instances, which sets it apart from a real count of zero.
        /// </summary>
        [DataMember] public int total_downloads = -1;
        [DataMember] public PublishedFileType file_type;
        [DataMember] public bool active = true;
    }

    [DataContract]
    public class PublishedFileTrackingData
    {
        [DataMember] public string who = "";
        /**
         * No time zone indicator here - time zone on server is not configurable and should always be UTC
         */
        [DataMember] public System.DateTime when = System.DateTime.MinValue;
        [DataMember] public EntityID who_contact;
    }

    [DataContract]
    public class PublishedFileNotification
    {
        /// <summary>
        /// The type and id together name the target entity, and friendly_name is its display text.
        /// </summary>
        [DataMember] public EntityType type;
        [DataMember] public EntityID entity_id;
        [DataMember] public string friendly_name;
    }
}
