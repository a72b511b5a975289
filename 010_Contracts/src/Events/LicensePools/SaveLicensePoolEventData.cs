/*
 * Saves license pools, with updated pool objects, ids of pools to deactivate and three overflow
 * limits for the generic pool.
 */
using Contracts.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.LicensePools
{
    [DataContract]
    public class SaveLicensePoolEventData : EventData
    {
        [DataMember]
        public List<LicensePool> updated_license_pools;

        [DataMember]
        public List<long> deactivated_pool_ids;

        /// <summary>
        /// Each limit is a nullable int, so one message can carry none, some or all three.
        /// </summary>
        [DataMember]
        public int? generic_pool_adm_overflow_limit;

        [DataMember]
        public int? generic_pool_im_overflow_limit;

        [DataMember]
        public int? generic_pool_collaborator_pro_overflow_limit;
    }
}
