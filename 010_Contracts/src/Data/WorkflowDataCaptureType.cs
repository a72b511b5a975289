/*
 * Kinds of data a workflow captures: attribute, property, association, or form fill, valued 0 to
 * 3.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public enum WorkflowDataCaptureType
    {
        [EnumMember]
        Attribute,
        [EnumMember]
        Property,
        [EnumMember]
        Association,
        [EnumMember]
        FormFill
    }
}
