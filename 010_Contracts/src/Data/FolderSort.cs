/*
 * Sort direction; None is -1, so a zero default means Ascending.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public enum FolderSort
    {
        [EnumMember]None = -1,
        [EnumMember]Ascending,
        [EnumMember]Descending,
        Asc = Ascending
    }
}
