/*
 * Timestamped log entry of a license pool's state: active flag, maximum and overflow counts for
 * three license kinds, and who modified it.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public class LicensePoolLogInfo
    {
        [DataMember]
        public DateTime DateTime;

        /// <summary>
        /// A plain long like LicensePool.Id, not an EntityID.
        /// </summary>
        [DataMember]
        public long Id;

        [DataMember]
        public bool Is_Active;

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
        public EntityID Modified_By;
    }
}
