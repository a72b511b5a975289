/*
 * Describes a data flow task and its assembly. It records name, active state, who added it and
 * when it last changed, file description and version, custom settings, error behaviour and blank
 * attribute output.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data.DataFlows
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DataContract]
    public class DataFlowTask
    {
        [DataMember]
        public EntityID ID { get; set; }

        [DataMember]
        public string AssemblyName { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool IsActive { get; set; }

        [DataMember]
        public EntityID AddedByUserID { get; set; }

        [DataMember]
        public DateTime LastUpdated { get; set; }

        [DataMember]
        public string FileDescription { get; set; }

        [DataMember]
        public string FileVersion { get; set; }

        [DataMember]
        public List<DataFlowCustomField> CustomSettings { get; set; }

        /// <summary>
        /// Nullable, unlike DataFlowSettings.ErrorBehaviour, so null means the task sets no error
        /// behaviour of its own.
        /// </summary>
        [DataMember]
        public DataFlowErrorBehaviour? ErrorBehaviour { get; set; }

        [DataMember]
        public BlankAttributeOutputType BlankAttributeOutputType { get; set; }
    }
}
