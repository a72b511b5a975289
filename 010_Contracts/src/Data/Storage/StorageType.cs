/*
 * Storage categories General, Forms and Models, valued 0 to 2.
 */
using System.Runtime.Serialization;

namespace Contracts.Data.Storage {
    public enum StorageType {
        [EnumMember]
        General,
        [EnumMember]
        Forms,
        [EnumMember]
        Models
    }
}
