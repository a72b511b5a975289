/*
 * Serializable named setting with a description, an entity type, a source field and a string
 * Value.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [Serializable]
    [DataContract]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ConnectorManualModeSetting
    {
        /// <summary>
        /// Leaves Value null, unlike the other constructor.
        /// </summary>
        public ConnectorManualModeSetting()
        { }

        /// <summary>
        /// Value starts as an empty string rather than null, so it reads as blank until something
        /// assigns it.
        /// </summary>
        public ConnectorManualModeSetting(string name, string description, ConnectorMappingEntityType type, string source_field)
        {
            this.Name = name;
            this.Value = "";
            this.Description = description;
            this.Type = type;
            this.SourceField = source_field;
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Value { get; set; }

        [DataMember]
        public string Description { get; set; }  

        [DataMember]
        public ConnectorMappingEntityType Type { get; set; }

        [DataMember]
        public string SourceField { get; set; }
    }
}
