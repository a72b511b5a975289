namespace Contracts.WebForms
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents the type of special input required for a web form.
    /// </summary>
    public enum WebFormSpecialInputType
    {
        /// <summary>
        /// The custom form input requires creation of a contact in another Synergy system.
        /// </summary>
        [EnumMember(Value = "SynergyContact")]
        SynergyContact = 0,

        /// <summary>
        /// The custom form input requires creation of a company in another Synergy system.
        /// </summary>
        [EnumMember(Value = "SynergyCompany")]
        SynergyCompany = 1,

        /// <summary>
        /// The custom form input requires creation of a project in another Synergy system.
        /// </summary>
        [EnumMember(Value = "SynergyProject")]
        SynergyProject = 2,

        /// <summary>
        /// The custom form input requires creation of a file in another Synergy system.
        /// </summary>
        [EnumMember(Value = "SynergyFile")]
        SynergyFile = 3,
    }
}
