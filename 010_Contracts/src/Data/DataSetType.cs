using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// specifies how the data source is used to read and write items.
    /// </summary>
    [DataContract]
    public enum DataSetType
    {
        /// <summary>
        /// Update data from Revit. This is not an internal usage, e.g. this class doesn't access or read from Revit.
        /// This value can be "Updated"
        /// </summary>
        [EnumMember]
        Revit = 1,
        /// <summary>
        /// Update from a custom source.  This is not an internal usage, e.g. this class doesn't specifically access or read from this source.
        /// This value can be "Custom".
        /// </summary>
        [EnumMember]
        Custom = 999,
    }
}
