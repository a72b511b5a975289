using Contracts.Data;
using System;
using System.Runtime.Serialization;

namespace Contracts.Notifications.DataFlows
{
    /// <summary>
    /// This notification will be send to process the login of the dataflow requiring this login.
    /// </summary>
    [DataContract]
    public class ProcessDataFlowLoginRedirectNotification : NotificationData
    {
        /// <summary>
        /// The notification is always raised against EntityType.DataFlowConfiguration, so its
        /// receivers are keyed by the configuration id rather than by a task.
        /// </summary>
        public ProcessDataFlowLoginRedirectNotification(EntityID config_id, Guid server_event_guid): base(EntityType.DataFlowConfiguration, server_event_guid)
        {
            this.DataFlowConfigurationID = config_id;
        }

        /// <summary>
        /// Gets and/or sets the Dataflow Configuration item id that requires the login. This id will also be used to retrieve the login url. 
        /// </summary>
        [DataMember]
        public EntityID DataFlowConfigurationID { get; set; }
    }
}
