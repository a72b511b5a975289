/*
 * Data contract naming a source entity, its model type and whether it has geometry and properties.
 * It has three constructors that differ only in how many of these values they set.
 */
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Data;
using Contracts.Data.ModelConversion;

namespace Contracts.Data
{
    [DataContract]
    [Obfuscation( Exclude = true, ApplyToMembers = true )]
    public class ModelConversionInfo
    {
        [DataMember]
        public EntityID SourceID { get; set; }
        [DataMember]
        public ModelType ModelType { get; set; }

        [DataMember]
        public bool HasGeometry { get; set; }
        [DataMember]
        public bool HasProperties { get; set; }

        /// <summary>
        /// This form gives SourceID a newly constructed EntityID and leaves ModelType at its
        /// default and both flags false.
        /// </summary>
        public ModelConversionInfo()
        {
            SourceID = new EntityID();
        }

        /// <summary>
        /// Setting both flags to false matches the bool default; use the four-argument form when
        /// either flag is known to be true.
        /// </summary>
        public ModelConversionInfo( EntityID source_id, ModelType model_type )
        {
            SourceID = source_id;
            ModelType = model_type;
            HasGeometry = false;
            HasProperties = false;
        }

        public ModelConversionInfo( EntityID source_id, ModelType model_type, bool has_geometry, bool has_properties )
        {
            SourceID = source_id;
            ModelType = model_type;
            HasGeometry = has_geometry;
            HasProperties = has_properties;
        }
    }
}
