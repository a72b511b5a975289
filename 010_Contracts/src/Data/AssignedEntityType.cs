using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// The types of entity which can be assign to forms
    /// </summary>
    [DataContract]
    public enum AssignedEntityType
    {
        /// <summary>
        /// Members are numbered by position from 0, so reordering changes stored values.
        /// </summary>
        [EnumMember]
        Contact,

        [EnumMember]
        ProjectTeam,

        [EnumMember]
        Group,
    }
}
