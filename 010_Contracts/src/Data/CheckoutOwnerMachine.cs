using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// tells if the checkout comes from this machine or from another machine
    /// </summary>
    [DataContract]
    public enum CheckoutOwnerMachine
    {
        /// <summary>
        /// if status cannot be decided
        /// </summary>
        [EnumMember]
        Unknown = 0,
        /// <summary>
        /// if checkout comes from this machine
        /// </summary>
        [EnumMember]
        Owner = 1,
        /// <summary>
        /// if checkout comes from elsewhere
        /// </summary>
        [EnumMember]
        NotOwner = 2,
    }
}
