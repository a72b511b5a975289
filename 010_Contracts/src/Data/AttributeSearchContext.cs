using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// Various fo the area of data that attribute searches can search within
    /// </summary>
    [Flags]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum AttributeSearchContext
    {
        /// <summary>
        /// Bit flags starting at 2; no member has the value 1 or 0, for example ProjectAttribute |
        /// FileAttribute = 12.
        /// </summary>
        [EnumMember]
        Unused            = 2,

        /// <summary>
        /// Attrbutes at the Job level
        /// </summary>
        [EnumMember]
        ProjectAttribute  = 4,

        /// <summary>
        /// "Attributes" for all the TDComponents that report their ULID as being a File
        /// </summary>
        [EnumMember]
        FileAttribute     = 8,

        /// <summary>
        /// Each new member must take the next unused power of two so masks stay distinct.
        /// </summary>
        [EnumMember]
        FileChangeAttribute = 16,

        /// <summary>
        /// Attributes at the oblazo Model folder level. Can be from files in the model area or registered attributes
        /// </summary>
        [EnumMember]
        FolderAttribute   = 32,

        [EnumMember]
        ContactAttribute  = 64,

        [EnumMember]
        TaskAttribute     = 128,

        [EnumMember]
        CompanyAttribute = 256,

        [EnumMember]
        TDProject = 512,

        /// <summary>
        /// Largest flag; with every member set, the mask is 2046.
        /// </summary>
        [EnumMember]
        IssueTicketType = 1024
    }
}
