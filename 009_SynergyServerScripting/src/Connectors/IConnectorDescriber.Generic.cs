/*
 * Ties a connector describer to its engine type T and redeclares three base members with new,
 * hiding the non-generic declarations.
 */
using Contracts.Data;
using System.Collections.Generic;

namespace SynergyServerScripting.Connectors
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public interface IConnectorDescriber<T> : IConnectorDescriber where T : IConnectorEngine
    {
        /// <summary>
        /// A single public method with this signature satisfies both this and the base interface's
        /// declaration.
        /// </summary>
        new string GetFriendlyName();


        new IList<ConnectorConfigInfo> GetDefaultConfig();
        new IList<ConnectorDefaultMapping> GetDefaultMappings();
    }
}
