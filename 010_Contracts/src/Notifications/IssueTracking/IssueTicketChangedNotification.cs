/*
 * Data-contract notification carrying a NotificationType and an IssueTicket; the Guid constructor
 * tags the base NotificationData with EntityType.IssueTicket, and the parameterless one uses the
 * base default.
 */
using System;
using System.Runtime.Serialization;

using Contracts.Data.IssueTracking;


namespace Contracts.Notifications.IssueTracking
{
  [DataContract]
  public class IssueTicketChangedNotification : NotificationData
  {
    [DataMember]
    public NotificationType type;
      
    [DataMember]
    public IssueTicket issue_ticket;
          
    public IssueTicketChangedNotification(Guid server_event_guid) : base(Data.EntityType.IssueTicket, server_event_guid) { }
    public IssueTicketChangedNotification() : base() { }
  }
}
