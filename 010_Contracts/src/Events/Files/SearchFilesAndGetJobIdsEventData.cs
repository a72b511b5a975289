using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
    /// <summary>
    /// Splits the results of a search into jobs.
    /// </summary>
    [DataContract]
    public class SearchFilesAndGetJobIdsEventData : EventData
    {
        [DataMember]
        public SearchQuery query;

        /// <summary>
        /// Whether to return the attributes only, without extra data such as the path of contained folder or type of the entity.
        /// </summary>
        [DataMember]
        public bool flatten_attributes;

        /// <summary>
        /// The maximum number of files included in one job.
        /// </summary>
        [DataMember]
        public int max_file_number_per_job;
    }
}
