/*
 * Geocoding provider choice; None is 0 and the default, and the other three carry display text in
 * Description attributes.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public enum GeocodeProviderType
    {
        [EnumMember]None,
        [EnumMember][Description("ArcGIS Online")]ArcGisOnline,
        [EnumMember][Description("ArcGIS Server")]ArcGisServer,
        [EnumMember][Description("oblazo Synergy")]SynergyProvider
    }
}
