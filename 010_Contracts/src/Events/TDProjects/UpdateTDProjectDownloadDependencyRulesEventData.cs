/*
 * Pairs a TD project id with the download dependency rule save data for that project.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.TDProjects
{
    [DataContract]
    public class UpdateTDProjectDownloadDependencyRulesEventData : EventData
    {
        [DataMember]
        public EntityID td_project_id;

        [DataMember]
        public DownloadDependencyRuleSaveData download_dependency_rule_data;        
    }

}
