/*
 * Serializable payload deriving from EventData that carries a numeric id, a name and a constraint
 * string.
 */
using System;
using System.Runtime.Serialization;

using Contracts.Data;


namespace Contracts.Events.Attributes
{
    [DataContract]
    public class ConstraintEventData : EventData
    {
        [DataMember]
        public Int64 id;

        [DataMember]
        public String name;

        [DataMember]
        public String constraint;

    }
}
