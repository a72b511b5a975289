/*
 * Data contract types giving each tracked category a max count, an active count and an optional
 * overflow count, grouped into one serializable container.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public class ConcurrencyCounts
    {
        [DataMember]
        public ConcurrencyCount advanced_data_management;

        [DataMember]
        public ConcurrencyCount data_management;

        [DataMember]
        public ConcurrencyCount collaborator_pro;
    }

    [DataContract]
    public class ConcurrencyCount
    {
        [DataMember]
        public int? overflow;

        [DataMember]
        public int max;

        [DataMember]
        public int active;
    }
}
