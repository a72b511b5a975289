using Contracts.Data;
using Contracts.Data.ImportModel;
using System.Collections.Generic;
using System.Runtime.Remoting.Lifetime;

namespace SynergyServerScripting.Connectors
{
    /// <summary>
    /// Defines methods implementing a connector.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public interface IConnectorEngine
    {
        /// <summary>
        /// Required for type conversion equiv. Is Synergy 5.7 '.NET Framework compatibility' not '.NET framework version'.
        /// The field determines what Requests object is sent by the app to the service. Do not set to latest version, but to  63XX (Synergy version you are working with).
        /// </summary>
        int MinClientRevision { get; }

        /// <summary>
        /// Parameters that have been extracted from the server store the configuration of this connector.
        /// 
        /// Keys are documented in database (system settings UI). Do not use except to pass through to new jobs in 
        /// the 'ExtractData' Method!
        /// </summary>
        Dictionary<string, string> RequiredServerSettings { get; set; }

        /// <summary>
        /// Called after (successful) import of the import document returned in ExtractData (the import model).
        /// 
        /// Note at this point this method is unlikely to be used.
        /// </summary>
        void OnAfterImport();

        
        /// <summary>
        /// Builds the import model. OnAfterImport runs only after it has been imported
        /// successfully. RequiredServerSettings should only be passed through to new jobs here.
        /// </summary>
        Contracts.Data.ImportModel.ModelRoot ExtractData();

        /// <summary>
        /// Provide an ILease (.NET Remoting) to extend the lifetime of the connector within the .NET Remoting process.
        /// Time specified in system settings. This is an option to allow for future extension of Connector run time unencumbered.
        /// </summary>
        ILease GetLease();

        /// <summary>
        /// Provide an version number so that Synergy can maintain compatibility between importer interface and Synergy version.
        /// </summary>
        void CheckVersion();

        /// <summary>
        /// Called by the preview mapping button, which the describer enables only when its default
        /// mappings list is empty.
        /// </summary>
        List<ConnectorCustomField> ExtractPreLoadAttributes();

        /// <summary>
        /// Returns the licensing information.
        /// </summary>
        ConnectorLicenseDetail GetLicenseDetail();

        /// <summary>
        /// Allows a UI hook in to the start of the import process. Provide dialog to user here.
        /// </summary>
        void OnConnectorRunStart();

        /// <summary>
        /// Allows a UI hook in to the end of the import process. Dialogues can be shown to the user here.
        /// </summary>
        void OnConnectorRunFinish();

        /// <summary>
        /// Called by the importer to perform a connection test.
        /// </summary>
        void ConnectionTest();

        /// <summary>
        /// Lets the connector opt out of the job naming rules.
        /// </summary>
        bool SkipJobNamingRules();
    }
}
