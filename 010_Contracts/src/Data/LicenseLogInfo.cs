/*
 * Timestamped snapshot of license limits, with a maximum and an overflow count for each of four
 * license kinds. The counts are nullable, so a missing limit can be told apart from zero.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public class LicenseLogInfo
    {
        [DataMember]
        public DateTime DateTime;

        [DataMember]
        public int? Max_Num_ADM_Licenses;

        [DataMember]
        public int? Max_Num_Collaborator_Licenses;

        [DataMember]
        public int? Max_Num_IM_Licenses;

        [DataMember]
        public int? Max_Num_Collaborator_Pro_Licenses;

        [DataMember]
        public int? Max_Overflow_ADM_Licenses;

        [DataMember]
        public int? Max_Overflow_Collaborator_Licenses;

        [DataMember]
        public int? Max_Overflow_IM_Licenses;

        [DataMember]
        public int? Max_Overflow_Collaborator_Pro_Licenses;
    }
}
