/*
 * Requests geometry for one entity through two properties: the entity's id and the ModelType
 * wanted.
 */
using System.Runtime.Serialization;
using Contracts.Data;
using Contracts.Data.ModelConversion;
using System.Reflection;

namespace Contracts.Events.Viewer
{
    [DataContract]
    [Obfuscation(Exclude = true)]
    public class GetGeometryEventData : EventData
    {
        [DataMember]
        public EntityID EntityID { get; set; }

        [DataMember]
        public ModelType ModelType { get; set; }
    }
}
