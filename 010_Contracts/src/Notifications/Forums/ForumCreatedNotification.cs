/*
 * Data-contract notification carrying a ForumInfo; the Guid constructor tags the base
 * NotificationData with EntityType.Forum and the event Guid.
 */
using System.Runtime.Serialization;

using Contracts.Data;

using System;
namespace Contracts.Notifications.Forums
{
  [DataContract]
  public class ForumCreatedNotification : NotificationData
  {
    [DataMember]
    public ForumInfo forum;
  
    
    public ForumCreatedNotification(Guid event_guid) : base(EntityType.Forum, event_guid) { }
    public ForumCreatedNotification() : base() { }
  }
}
