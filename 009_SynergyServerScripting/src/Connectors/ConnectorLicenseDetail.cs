/*
 * Holds a connector's license id and whether a license is required; it crosses app domains by
 * reference.
 */
using System;

namespace SynergyServerScripting.Connectors
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ConnectorLicenseDetail: MarshalByRefObject
    {
        public Guid ConnectorLicenseId { get; set; }
        public bool RequiresLicense { get; set; }
    }
}
