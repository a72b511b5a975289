using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// Describes the data type of the statistics entry
    /// </summary>
    [DataContract]
    public enum FileServerStatisticType
    {
        /// <summary>
        /// value is an integer
        /// </summary>
        [EnumMember]
        Long,
        /// <summary>
        /// value is a double
        /// </summary>
        [EnumMember]
        Double,
        /// <summary>
        /// value is a TimeSpan
        /// </summary>
        [EnumMember]
        TimeSpan,
        /// <summary>
        /// value is a Date Time
        /// </summary>
        [EnumMember]
        DateTime,
        /// <summary>
        /// units are in days
        /// </summary>
        [EnumMember]
        Age,
        /// <summary>
        /// value is a size
        /// </summary>
        [EnumMember]
        Bytes,
        /// <summary>
        /// just a string
        /// </summary>
        [EnumMember]
        String
    }
}
