/*
 * Notification tagged EntityType.Unknown that closes a batched send; num_batches_sent carries the
 * count the sender sets.
 */
namespace Contracts.Notifications
{
    using System;
    using Contracts.Data;
    using System.Runtime.Serialization;

    [DataContract]
    public class NotificationBatchEnd : NotificationData
    {
        [DataMember]
        public int num_batches_sent; 

        public NotificationBatchEnd(Guid server_event_guid) : base(EntityType.Unknown, server_event_guid)
        {   }

        public NotificationBatchEnd() : base() { }
    }
}
