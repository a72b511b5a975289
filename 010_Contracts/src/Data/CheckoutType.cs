using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// The type of the checkout
    /// </summary>
    [DataContract]
    public enum CheckoutType
    {
        /// <summary>
        /// A file checkout
        /// </summary>
        [EnumMember]
        File,
        /// <summary>
        /// a folder checkout
        /// </summary>
        [EnumMember]
        Folder,
        /// <summary>
        /// TD Project checkout
        /// </summary>
        [EnumMember]
        TDProject
    }
}
