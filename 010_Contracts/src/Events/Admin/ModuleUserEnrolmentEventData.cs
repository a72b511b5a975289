/*
 * Event data listing users for one module GUID, with an is_enrol flag that sets the direction of
 * the change.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
    [DataContract]
    public class ModuleUserEnrolmentEventData : EventData
    {
        [DataMember]
        public Guid module;
        [DataMember]
        public List<EntityID> users;
        [DataMember]
        public bool is_enrol;

        public ModuleUserEnrolmentEventData() { }
    }
}
