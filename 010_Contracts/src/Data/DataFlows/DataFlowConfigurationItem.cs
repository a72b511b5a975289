/*
 * Gathers everything that describes one configured data flow. That covers its location, its task
 * and type, attribute mappings, constants for both directions, direction-specific settings,
 * schedule, logging options and run status. Apart from the external path inputs, every member is a
 * data contract member, so the object can travel whole between services. Construction gives the
 * schedule, logging and cleanup values fixed defaults and starts the inputs dictionary empty.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Contracts.Data.DataFlows
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DataContract]
    public class DataFlowConfigurationItem
    {
        [DataMember]
        public EntityID InstanceID { get; set; }

        [DataMember]
        public EntityID DetailsID { get; set; }

        [DataMember]
        public ConfigurationType ConfigurationType { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public EntityID FolderID { get; set; }

        /// <summary>
        /// Nullable start and end times; null means no such time is recorded.
        /// </summary>
        [DataMember]
        public DateTime? LastRunEndTime { get; set; }

        [DataMember]
        public DateTime? LastRunStartTime { get; set; }

        [DataMember]
        public bool IsActive { get; set; }

        [DataMember]
        public EntityID DataFlowTaskID { get; set; }

        [DataMember]
        public string TaskName { get; set; }

        [DataMember]
        public DataFlowTypes Type { get; set; }

        [DataMember]
        public List<DataFlowAttributeMapping> AttributeMappings { get; set; }

        [DataMember]
        public List<DataFlowIngressAttributeValueConstant> IngressAttributeConstants { get; set; }

        [DataMember]
        public List<DataFlowEgressAttributeConstant> EgressAttributeConstants { get; set; }

        [DataMember]
        public DataFlowIngressSettingItem IngressSetting { get; set; }

        [DataMember]
        public DataFlowEgressSettingItem EgressSetting { get; set; }

        [DataMember]
        public string ExternalPath { get; set; }

        [DataMember]
        public EntityID RunAsUserID { get; set; }

        /// <summary>
        /// Defaults on construction: Frequency 60, debug logs on, and an auto-clear duration of 7
        /// days.
        /// </summary>
        [DataMember]
        public int Frequency { get; set; } = 60;

        [DataMember]
        public bool TurnOnDebugLogs { get; set; } = true;

        [DataMember]
        public int AutoClearDurationDays { get; set; } = 7;

        [DataMember]
        public string FileNameFormat { get; set; }

        /// <summary>
        /// Null when no highest log level is recorded.
        /// </summary>
        [DataMember]
        public LogLevel? HighestLogLevel { get; set; }

        [DataMember]
        public bool IsRunningNow { get; set; }

        [DataMember]
        public EntityID JobID { get; set; }

        [DataMember]
        public string JobPath { get; set; }

        [DataMember]
        public string FolderPath { get; set; }

        [DataMember]
        public DateTime? ApproximateNextRunTime { get; set; }

        /// <summary>
        /// Starts as an empty dictionary, so entries can be added without a null check. It has no
        /// DataMember attribute, so data contract serialization leaves it out.
        /// </summary>
        public Dictionary<string, object> ExternalPathInputs { get; set; } = new Dictionary<string, object>();
    }
}
