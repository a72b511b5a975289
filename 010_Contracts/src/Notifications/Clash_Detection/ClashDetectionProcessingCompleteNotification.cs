/*
 * Data-contract notification carrying a ClashDetectionInfo; the Guid constructor passes
 * EntityType.ClashDetection and the event Guid to NotificationData, and the parameterless one uses
 * the base default.
 */
using System;
using System.Runtime.Serialization;

using Contracts.Data.ClashDetection;

namespace Contracts.Notifications.Clash_Detection
{
  [DataContract]
  public class ClashDetectionProcessingCompleteNotification : NotificationData
  {
    [DataMember]
    public ClashDetectionInfo clash_detection;
          
    public ClashDetectionProcessingCompleteNotification(Guid server_event_guid) : base(Data.EntityType.ClashDetection, server_event_guid) { }
    public ClashDetectionProcessingCompleteNotification() : base() { }
  }
}
