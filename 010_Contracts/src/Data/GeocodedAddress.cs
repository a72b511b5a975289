/*
 * An address with X and Y coordinates, an integer score and a flag for whether it was added by
 * hand.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public class GeocodedAddress
    {
        [DataMember]
        public string Address { get; set; }

        [DataMember]
        public double X { get; set; }

        [DataMember]
        public double Y { get; set; }

        [DataMember]
        public int Score { get; set; }

        [DataMember]
        public bool ManuallyAdded { get; set; }
    }
}
