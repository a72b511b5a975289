/*
 * Saves a form fill together with its action and capture id.
 */
using Contracts.Data;
using Contracts.Data.WebForms;
using System;
using System.Runtime.Serialization;

namespace Contracts.Events.WebForms
{
    [DataContract]
    public class SetFormFillEventData : EventData
    {
        [DataMember]
        public FormFill FormFill;

        [DataMember]
        public FormFillAction FormFillAction;

        /// <summary>The  taskID</summary>
        [DataMember]
        public EntityID CaptureId;

        /// <summary>
        /// Stays Guid.Empty until the sender sets a session.
        /// </summary>
        [DataMember]
        public Guid SessionID = Guid.Empty;
    }
}
