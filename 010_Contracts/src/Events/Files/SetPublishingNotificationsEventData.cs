/*
 * Payload carrying a notification list for one publishing, identified by a numeric id.
 */
using Contracts.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
    [DataContract]
    public class SetPublishingNotificationsEventData : EventData
    {
        [DataMember] public long publishing_id;

        [DataMember] public List<PublishedFileNotification> notifications;
    }
}
