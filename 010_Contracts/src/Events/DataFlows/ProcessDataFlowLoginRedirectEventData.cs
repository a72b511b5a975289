using Contracts.Data;
using Contracts.Notifications.DataFlows;
using System;
using System.Runtime.Serialization;

namespace Contracts.Events.DataFlows
{
    /// <summary>
    /// This event data will be sent to process redirect url of the login URL and extract the token 
    /// required to perform the respective operations supported by the different dataflow adapters. 
    /// The data flow adaptors should use the <see cref="ProcessDataFlowLoginRedirectNotification"/>
    /// notification to handle the dataflow login redirect processing.
    /// </summary>
    [DataContract]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ProcessDataFlowLoginRedirectEventData : EventData
    {
        /// <summary>
        /// Gets and/or sets the dataflow configuration ID that requires a login and token management.
        /// </summary>
        [DataMember]
        public EntityID DataFlowConfigurationID { get; set; }

        /// <summary>
        /// Gets and/or sets the URL to process. 
        /// </summary>
        [DataMember]
        public Uri RedirectUrl { get; set;  }
    }
}
