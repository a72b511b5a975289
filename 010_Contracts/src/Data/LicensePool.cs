/*
 * License pool with a name, description, creator, active flag, priority and member groups, plus
 * maximum and overflow counts for three license kinds.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Contracts.Data
{
    [DataContract]
    public class LicensePool
    {
        [DataMember]
        public long Id;

        [DataMember]
        public string Name;

        [DataMember]
        public string Description;

        /// <summary>
        /// Nullable, so an unset limit is distinct from a limit of 0.
        /// </summary>
        [DataMember]
        public int? Max_Num_ADM_Licenses;

        [DataMember]
        public int? Max_Num_IM_Licenses;

        [DataMember]
        public int? Max_Num_Collaborator_Pro_Licenses;

        [DataMember]
        public int? Max_Overflow_ADM_Licenses;

        [DataMember]
        public int? Max_Overflow_IM_Licenses;

        [DataMember]
        public int? Max_Overflow_Collaborator_Pro_Licenses;

        [DataMember]
        public EntityID Created_By;

        [DataMember]
        public bool Is_Active;

        /// <summary>
        /// Stays null until set, since the class has no constructor.
        /// </summary>
        [DataMember]
        public List<GroupInfo> Groups;

        [DataMember]
        public int Priority;
    }
}
