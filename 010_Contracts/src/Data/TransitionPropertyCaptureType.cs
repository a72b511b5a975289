/*
 * Data types a captured transition property can have, from plain and long text, numbers and dates
 * to lists, contact, company, role or job references, file or folder, and YesNo.
 */
using System.Runtime.Serialization;


namespace Contracts.Data
{
    [DataContract]
    public enum TransitionPropertyCaptureType
    {
        [EnumMember]
        String,
        [EnumMember]
        LongString,
        [EnumMember]
        Integer,
        [EnumMember]
        Real,
        [EnumMember]
        Date,
        [EnumMember]
        List,
        [EnumMember]
        Contact,
        [EnumMember]
        Company,
        [EnumMember]
        Role,
        [EnumMember]
        Job,
        [EnumMember]
        File,
        [EnumMember]
        Folder,
        [EnumMember]
        YesNo
    }
}
