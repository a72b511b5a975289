using Contracts.Data;
using System.Collections.Generic;

namespace SynergyServerScripting.Connectors
{
    /// <summary>
    /// Provides information that describes how a connector integrates with Synergy. This includes
    /// the name, description and at run time the settings that the user needs to provide.
    /// 
    /// The default mappings defined here are queried and combined with current user configuration when
    /// running manual connectors, used to pre-populate the data in the data tables on runtimes.
    /// They are also used as part of an automated connector setup (running installer when user chooses).
    /// 
    /// Finally related to the default mappings, there is a preview mapping button in the connector editor of the
    /// Synergy web site and this will call the Extract Preload attributes function of the engine and present them in a
    /// list. This button will be enabled if the list of default mappings is empty.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public interface IConnectorDescriber
    { 
        /// <summary>
        /// Name shown to users for this connector. The generic interface redeclares it with new, so
        /// both declarations must return the same value.
        /// </summary>
        string GetFriendlyName();

        IList<ConnectorConfigInfo> GetDefaultConfig();

        /// <summary>
        /// Merged with the user's configuration to pre-fill the data tables, and used by automated
        /// setup. Return an empty list to enable the preview mapping button.
        /// </summary>
        IList<ConnectorDefaultMapping> GetDefaultMappings();

        /// <summary>
        /// Raw image bytes for the small logo. The logger lets the implementation record problems
        /// while loading it.
        /// </summary>
        byte[] GetLogoSmall(ILogger logger);

        byte[] GetLogoLarge(ILogger logger);

        /// <summary>
        /// Link offered for downloading the connector.
        /// </summary>
        string GetDownloadLink();

        /// <summary>
        /// Tell Synergy that this assembly contains the Describer and Engine. Has no effect for
        /// connectors distributed as a .connector zip file.
        /// </summary>
        string InAssemblyNamed();

        /// <summary>
        /// Defines fields that define how the user will setup the data table. E.G which date format patterns are available etc.
        /// </summary>
        ConnectorManualModeSetup GetTestModeSetup();

        /// <summary>
        /// Defines fields that define how the user will setup the data table. E.G which date format patterns are available etc.
        /// </summary>
        ConnectorCustomFieldSettings GetCustomFieldSettings();


        /// <summary>
        /// Defines if this connector supports Connection tests. If false disables the button on the web module.
        /// Should be true for most cases.
        /// </summary>
        bool ConnectionTestSupported();

    }
}
