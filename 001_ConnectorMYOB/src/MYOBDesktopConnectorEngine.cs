/*
 * Runs the MYOB extraction against a desktop AccountRight endpoint. MyExtractData builds the API
 * configuration from the "Base API URL" setting and creates the company file service. It then
 * calls the inherited ExtractMYOBData with no key store and returns the filled import model.
 */
using System.Collections.Generic;
using System.Linq;
using Contracts.Data;
using Contracts.Data.ImportModel;
using MYOB.AccountRight.SDK;
using MYOB.AccountRight.SDK.Services;

namespace ConnectorMYOB
{
    public class MYOBDesktopConnectorEngine : MYOBConnectorEngine
    {
        public MYOBDesktopConnectorEngine(ConnectorInfo connector_instance, ILogger logger,
                                          ConnectorRunType connector_run_type,
                                          List<ConnectorManualModeSetting> manual_mode_settings = null,
                                          List<ConnectorMappingExclusion> mapping_exclusions = null)
            : base(connector_instance, logger, connector_run_type, manual_mode_settings, mapping_exclusions)
        {
         
        }

        protected override int EngineRevision
        {
            get { return 9; }
        }

        public override ModelRoot MyExtractData()
        {
            // Both protected fields must be set before ExtractMYOBData runs, because it reads the
            // company file list through _company_file_service and builds every card and job
            // service from _api_configuration.
            _api_configuration = new ApiConfiguration(
                _connector_instance.configuration.First(c => c.name == "Base API URL").value);
            _company_file_service = new CompanyFileService(_api_configuration, null, null);
            ExtractMYOBData();

            return _import_model;
        }
    }
}
