using Contracts.Data;
using Contracts.Notifications;
using System.Collections.Generic;

namespace SynergyServerScripting
{
    /// <summary>
    /// Implement this interface to send notification emails to users.
    /// </summary>
    public interface INotifiable
    {
        /// <summary>
        /// Called to set send notification objects. Note these are only url based, you
        /// must implement your own way of actually sending the emails.
        /// </summary>
        IEnumerable<NotificationData> SendNotificationObjects();
    }
}
