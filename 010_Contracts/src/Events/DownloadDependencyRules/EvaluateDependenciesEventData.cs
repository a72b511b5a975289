using Contracts.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.DownloadDependencyRules
{
    /// <summary>
    /// Evaluates download dependencies for the given files inside one managed folder.
    /// </summary>
    [DataContract]
    public class EvaluateDependenciesEventData : EventData
    {

        [DataMember]
        public List<EntityID> file_ids;

        /// <summary>
        /// All file_ids are evaluated under this one folder.
        /// </summary>
        [DataMember]
        public EntityID managed_folder_id;

        /// <summary>
        /// Optional Download restriction TD Project to evaluate restrictions under
        /// </summary>
        [DataMember]
        public EntityID td_project_id;
    }
}
