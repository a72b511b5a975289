/*
 * Payload for publishing several files together, with each file ID mapped to an int and extra file
 * names listed separately. It has the same expiry, password, email, page, tracking and
 * notification options as the single-file publish, plus send_email_as_me.
 */
using Contracts.Data;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
    [DataContract]
    public class PublishFilePackageEventData : EventData
    {
        [DataMember] public List<string> additional_files;
        [DataMember] public DateTime available_until = DateTime.MinValue;
        /// <summary>
        /// By EntityID equality, a file ID can appear only once as a key, each paired with one int.
        /// </summary>
        [DataMember] public Dictionary<EntityID, int> file_ids;
        [DataMember] public string password = "";
        [DataMember] public bool send_email;
        [DataMember] public string display_name = "";
        [DataMember] public List<string> emails = new List<string>();
        [DataMember] public string description = "";
        [DataMember] public string additional_note = "";
        [DataMember] public bool include_password_in_email;
        [DataMember] public bool show_dl_page;
        [DataMember] public bool send_email_as_me;
        [DataMember] public bool track_file;
        [DataMember] public bool track_contacts;
        [DataMember] public List<PublishedFileNotification> notifications;
        /// <summary>
        /// Named page_id here but download_page_id in PublishFileEventData.
        /// </summary>
        [DataMember] public long? page_id;
    }
}
