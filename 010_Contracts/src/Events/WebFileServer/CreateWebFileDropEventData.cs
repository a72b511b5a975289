/*
 * Creates a web file drop on a folder, with a password, description, display name, allowed
 * extensions, size limit, contacts, expiry, attributes, notifications and optional page ids.
 */
using Contracts.Data;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.WebFileServer
{
    [DataContract]
    public class CreateWebFileDropEventData : EventData
    {
        [DataMember]
        public EntityID folder_id;

        /// <summary>
        /// The mode is New_Folder unless the sender sets another, and password and description
        /// start as empty strings.
        /// </summary>
        [DataMember]
        public WebFileDropCreateMode create_mode = WebFileDropCreateMode.New_Folder;

        [DataMember]
        public string password = "";

        [DataMember]
        public string description = "";

        [DataMember]
        public string display_name;

        [DataMember]
        public List<string> extensions;

        [DataMember]
        public int max_size;

        [DataMember]
        public bool close_after_drop;

        [DataMember]
        public List<EntityID> contacts;

        /// <summary>
        /// Nullable, so a drop can be sent without an expiry, and the name marks the value as UTC.
        /// </summary>
        [DataMember]
        public Nullable<DateTime> utc_expiry;

        [DataMember]
        public List<AttributeInfo> attributes;

        [DataMember]
        public List<FileDropNotification> notifications;

        [DataMember]
        public Nullable<long> main_page_id;

        [DataMember]
        public Nullable<long> describe_page_id;

        [DataMember]
        public Nullable<long> success_page_id;
    }
}
