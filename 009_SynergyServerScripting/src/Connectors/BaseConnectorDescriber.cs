using System;
using System.Collections.Generic;
using Contracts.Data;
using Contracts;
using SynergyServerScripting.Entities;

namespace SynergyServerScripting.Connectors
{
    /// <summary>
    /// Base class for connector describers; it is also a MarshalByRefObject so that it can be
    /// called across AppDomains.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public abstract class BaseConnectorDescriber<T> : MarshalByRefObject, IConnectorDescriber<T> where T: IConnectorEngine
    {
        /// <summary>
        /// This can be used by the Synergy connector setup GUI, or an alternative
        /// setup GUI if desired. This shows the user a friendly name for this 
        /// connector though SHOULD NOT do anything else like reference external 
        /// APIs as it is also called as part of generic script code paths
        /// such as ListConnectorTypesCommandHandler. There is NO guarantee
        /// that the next step is to call GetDefaultConfig also, just because GetFriendlyName was called.
        /// </summary>
        /// <returns></returns>
        public abstract string GetFriendlyName();

        /// <summary>
        /// This can be used by the Synergy connector setup GUI, or an alternative
        /// setup GUI if desired. This provides a list of settings (with
        /// default values where relevant) for a user to view and edit 
        /// prior to running an GG extraction/load job.
        /// </summary>
        /// <returns></returns>
        public abstract IList<ConnectorConfigInfo> GetDefaultConfig();

        /// <summary>
        /// This can be used by the Synergy connector setup GUI, or an alternative
        /// setup GUI if desired. This provides a list of default connector mappings 
        /// that should be installed into the server as part of the Synergy connector
        /// setup wizard, with default attribute mappings where relevant.
        /// </summary>
        /// <returns></returns>
        public abstract IList<ConnectorDefaultMapping> GetDefaultMappings();

        /// <summary>
        /// This can be used by the Synergy connector setup GUI, or an alternative
        /// setup GUI if desired. This provides a link to where the most
        /// up-to-date deployment assets (such as installers) reside.
        /// </summary>
        /// <returns></returns>
        public abstract string GetDownloadLink();

        /// <summary>
        /// This can be used by the Synergy connector setup GUI, or an alternative
        /// setup GUI if desired. This provides the small logo for the connector.
        /// </summary>
        /// <returns></returns>
        public virtual byte[] GetLogoSmall(ILogger logger)
        {
            return null;
        }

        /// <summary>
        /// This can be used by the Synergy connector setup GUI, or an alternative
        /// setup GUI if desired. This provides the large logo for the connector.
        /// </summary>
        /// <returns></returns>
        public virtual byte[] GetLogoLarge(ILogger logger)
        {
            return null;
        }

        /// <summary>
        /// Returns null for a null stream. Stream.Length requires a seekable stream, and the reader
        /// disposes the stream it is given.
        /// </summary>
        protected static byte[] GetResourceImageBytes(System.IO.Stream stream)
        {
            byte[] resource_bytes;

            if (stream != null)
            {
                // convert an assembly resource to bytes
                using (System.IO.BinaryReader reader = new System.IO.BinaryReader(stream))
                {
                     resource_bytes = reader.ReadBytes((int)stream.Length);
                }
            }
            else
            {
                return null;
            }

            return resource_bytes;
        }


        /// <summary>
        /// Should return an object describing the GUI requirements for the connector's 
        /// "Test mode" option.
        /// </summary>
        /// <returns></returns>
        public virtual ConnectorManualModeSetup GetTestModeSetup()
        {
            return new ConnectorManualModeSetup { IsSupported = false };
        }

        public virtual ConnectorCustomFieldSettings GetCustomFieldSettings()
        {
            return new ConnectorCustomFieldSettings { IsSupported = false };
        }

        public virtual bool ConnectionTestSupported()
        {
            return false;
        }

        /// <summary>
        /// Returns only the file name of the assembly that holds the concrete describer type,
        /// without its directory.
        /// </summary>
        public string InAssemblyNamed()
        {
            return Contracts.IO.Path.GetFileName(GetType().Assembly.Location);
        }

        protected BaseConnectorDescriber() { }
    }
}
