/*
 * Map layer source kinds, serialized by name, with ArcGisServer as value 0.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public enum MapLayerType
    {
        [EnumMember] ArcGisServer,
        [EnumMember] ArcGisOnlineBaseMap,
        [EnumMember] WmtsLayer,
        [EnumMember] ShapeFile,
        [EnumMember] Kml
    }
}
