/*
 * Edits an existing web file drop with the same settings used at creation, plus lists of token
 * Guids to close or open and a flag for a changed password.
 */
using Contracts.Data;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.WebFileServer
{
    [DataContract]
    public class EditWebFileDropEventData : EventData
    {
        [DataMember]
        public EntityID drop_id;

        /// <summary>
        /// These Guids, together with tokens_to_open, name the drop tokens whose open or closed
        /// state changes.
        /// </summary>
        [DataMember]
        public List<Guid> tokens_to_close;

        [DataMember]
        public List<Guid> tokens_to_open;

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
        /// Nullable, so an edit can be sent without an expiry, and the name marks the value as UTC.
        /// </summary>
        [DataMember]
        public Nullable<DateTime> utc_expiry;

        [DataMember]
        public List<AttributeInfo> attributes;

        /// <summary>
        /// Sent with password, which is an empty string when the sender does not set it.
        /// </summary>
        [DataMember]
        public bool password_changed;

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
