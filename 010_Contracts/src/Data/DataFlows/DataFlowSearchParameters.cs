/*
 * Paging, sorting and filtering options for listing data flows. The type filter and the sort
 * column are defined as nested enums.
 */
using System.Runtime.Serialization;

namespace Contracts.Data.DataFlows
{
    [DataContract]
    public class DataFlowSearchParameters
    {
        [DataMember]
        public int PageSize { get; set; }

        [DataMember]
        public int PageNum { get; set; }

        [DataMember]
        public OrderByColumn OrderBy { get; set; }

        [DataMember]
        public bool DescendingOrder { get; set; }

        /// <summary>
        /// When not set, TypeFilter is All and OrderBy is Name, the first members of their enums.
        /// </summary>
        [DataMember]
        public DataFlowTypeFilter TypeFilter { get; set; }

        [DataMember]
        public string JobFilter { get; set; }

        [DataContract]
        public enum DataFlowTypeFilter
        {
            [EnumMember]
            All,

            [EnumMember]
            Ingress,

            [EnumMember]
            Egress
        }

        /// <summary>
        /// Sortable columns; DescendingOrder decides the direction for whichever column is chosen.
        /// </summary>
        [DataContract]
        public enum OrderByColumn
        {
            [EnumMember]
            Name,

            [EnumMember]
            Type,

            [EnumMember]
            Location,

            [EnumMember]
            LastRunTime,

            [EnumMember]
            JobLocation,

            [EnumMember]
            FolderPath,

            [EnumMember]
            NextRunTime,

            [EnumMember]
            State
        }
    }
}
