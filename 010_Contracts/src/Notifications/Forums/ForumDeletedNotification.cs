/*
 * Data-contract notification carrying only a forum's EntityID; the Guid constructor tags the base
 * NotificationData with EntityType.Forum.
 */
using System;
using System.Runtime.Serialization;

using Contracts.Data;

namespace Contracts.Notifications.Forums
{
  [DataContract]
  public class ForumDeletedNotification : NotificationData
  {
    [DataMember]
    public EntityID forum_id;
     
    
    public ForumDeletedNotification(Guid event_guid) : base(EntityType.Forum, event_guid) { }
    public ForumDeletedNotification() : base() { }
  }
}
