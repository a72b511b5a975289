/*
 * Payload for publishing one file version. It carries an expiry, a password and email recipients
 * with text, plus download page, tracking and notification options.
 */
using Contracts.Data;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
    [DataContract]
    public class PublishFileEventData : EventData
    {
        [DataMember] public EntityID file_id;
        /// <summary>
        /// The -1, MinValue, empty-string and empty-list defaults hold only for instances built in
        /// code; DataContractSerializer skips initializers, so missing members come back as 0, null
        /// or MinValue.
        /// </summary>
        [DataMember] public int version = -1;
        [DataMember] public DateTime available_until = DateTime.MinValue;
        [DataMember] public string password = "";
        [DataMember] public bool send_email;
        [DataMember] public string display_name = "";
        [DataMember] public List<string> emails = new List<string>();
        [DataMember] public string description = "";
        [DataMember] public string additional_note = "";
        [DataMember] public bool include_password_in_email;
        [DataMember] public bool show_dl_page;
        [DataMember] public bool track_file;
        [DataMember] public bool track_contacts;
        [DataMember] public List<PublishedFileNotification> notifications;
        [DataMember] public long? download_page_id;
    }
}
