using System;

namespace SynergyServerScripting
{
    /// <summary>
    /// Allows licensing of scripts through the Support Manager.
    /// </summary>
    public interface ILicenseable
    {
        /// <summary>
        /// Provde a unique id for your script here.
        /// </summary>
        /// <returns>The unique id of your script.</returns>
        Guid GetGuid();
    }
}
