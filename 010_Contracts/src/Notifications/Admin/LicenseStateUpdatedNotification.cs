/*
 * Carries a LicenseInfo as a notification tagged EntityType.License. The parameterless constructor
 * leaves info null and the entity type at its default.
 */
namespace Contracts.Notifications.Admin
{
    using System;
    using Contracts.Data;
    using System.Runtime.Serialization;

    [DataContract]
    public class LicenseStateUpdatedNotification : NotificationData
    {
        [DataMember]
        public LicenseInfo info;

        public LicenseStateUpdatedNotification(Guid event_guid, LicenseInfo info) : base(EntityType.License, event_guid)
        {
            this.info = info;
        }

        public LicenseStateUpdatedNotification() : base()
        {
        }
    }
}
