using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
    /// <summary>
    /// General file search.
    /// </summary>
    [DataContract]
    public class SearchFilesEventData : EventData
    {
        [DataMember]
        public SearchQuery query;

        /// <summary>
        /// Instructs the Database Server to constrain the search only to files
        /// that are contained, directly or indirectly, by this folder. If this
        /// is null, the search is unconstrained and searches the entire file
        /// plane.
        /// </summary>
        [DataMember]
        public EntityID limit_id;

        /// <summary>
        /// This instructs the Database Server what to do with the limit object.
        /// If a null limit has been set, this setting is ignored.
        /// </summary>
        [DataMember]
        public SearchLimitOption limit_option;

        /// <summary>
        /// Whether to return the attributes only, without extra data such as the path of contained folder or type of the entity.
        /// </summary>
        [DataMember]
        public bool flatten_attributes;

        /// <summary>
        /// Whether to use the DatabaseServerV2.SearchFilesV2 rather then the DatabaseServerV2.SearchFiles
        /// </summary>
        [DataMember]
        public bool new_method;
    }
}
