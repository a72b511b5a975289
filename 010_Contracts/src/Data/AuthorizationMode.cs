using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// the authorization mode of a project
    /// </summary>
    [DataContract]
    public enum AuthorizationMode : int
    {
        /// <summary>
        /// none means full access!
        /// </summary>
        [EnumMember]
        None,
        /// <summary>
        /// Authorization is turned ON
        /// </summary>
        [EnumMember]
        Windows, //Windows authorization
        /// <summary>
        /// not used at the moment
        /// </summary>
        [EnumMember]
        MixedMode
    }
}
