using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Contracts.Data;
using Contracts.Data.ImportModel;
using SynergyServerScripting.Entities;
using System.Runtime.Remoting.Lifetime;

namespace SynergyServerScripting.Connectors
{
    /// <summary>
    /// Base class for connectors. It is a MarshalByRefObject so that it can be called across
    /// AppDomains through remoting, and GetLease exposes that remoting lifetime.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public abstract class BaseConnectorEngine : MarshalByRefObject, IConnectorEngine
    {
        protected readonly ConnectorInfo _connector_instance;
        protected readonly ILogger _logger;
        protected readonly ConnectorRunType _connector_run_type;
        protected readonly List<ConnectorManualModeSetting> _manual_mode_settings;
        protected List<ConnectorMappingExclusion> _mapping_exclusions;

        /// <summary> 
        /// Should be implemented by all connectors to do the actual work of extracting data 
        /// from a user store or similar.
        /// This method should never be called directly by user code.
        /// Instead, call ExtractData, which wraps this method with additional pre and post functions.
        /// </summary>
        public abstract ModelRoot MyExtractData();

        public abstract ConnectorLicenseDetail GetLicenseDetail();

        public BaseConnectorEngine(ConnectorInfo connector_instance, ILogger logger, ConnectorRunType connector_run_type, List<ConnectorManualModeSetting> manual_mode_settings = null, List<ConnectorMappingExclusion> mapping_exclusions = null)
        {
            _connector_instance = connector_instance;
            _logger = logger;
            _connector_run_type = connector_run_type;
            _manual_mode_settings = manual_mode_settings;
            _mapping_exclusions = mapping_exclusions;
        }

        /// <summary>
        /// Returns null when the field has no mapping or its mapping has no attribute id, so
        /// callers can skip fields that are not mapped.
        /// </summary>
        protected Contracts.Data.ImportModel.Attribute CreateAttrib(string source_field, object value)
        {
            ConnectorMappingInfo mapping = _connector_instance.mappings.FirstOrDefault(m => m.source_field == source_field);
            if (mapping == null || !mapping.attributeid_id.HasValue)
            {
                return null;
            }
            Contracts.Data.ImportModel.Attribute attrib = new Contracts.Data.ImportModel.Attribute(mapping.attributeid, value);
            return attrib;
        }

        /// <summary>
        /// Find the attribute by source field then find a mapping for its attribute id.
        /// In order for this to work correctly, you have to check that the source field
        /// has a mapping first with the IsMapped function.
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="source_field"></param>
        /// <returns></returns>
        protected IAttribute ResolveMappedAttrib(AttributedImportEntity entity, string source_field)
        {
            EntityID attrib_id = ResolveMappedAttribID(source_field);
            // SingleOrDefault throws if the entity holds more than one attribute with the mapped
            // id.
            IAttribute attrib = entity.Attributes.SingleOrDefault(a => a.AttributeID == attrib_id);
            if (attrib == null)
            {
                throw new MappingException(String.Format("No attribute found for source field '{0}' when attempting to use it as the identity", source_field));
            }
            return attrib;
        }

        protected EntityID ResolveMappedAttribID(string source_field)
        {
            ConnectorMappingInfo mapping = _connector_instance.mappings.FirstOrDefault(m => m.source_field == source_field);
            if (mapping == null || !mapping.attributeid_id.HasValue)
            {
                throw new MappingException(String.Format("No mapping found for source field '{0}'. Update connector mappings in Synergy Admin", source_field));
            }
            return mapping.attributeid;
        }

        protected bool IsMapped(string source_field)
        {
            // IsMapped only checks that a mapping exists for the field; it does not check that the
            // mapping has an attribute id, so ResolveMappedAttribID can still throw afterwards.
            if (_connector_instance?.mappings == null)
                return false;
            return _connector_instance.mappings.Any(m => m.source_field == source_field);
        }

        /// <summary>
        /// Called by DataLoadScriptApp before calling the derived ExtractData method.
        /// This method, once implemented for a new connector, does not need to be
        /// re-implemented.
        /// </summary>
        /// <returns></returns>
        public virtual ModelRoot ExtractData()
        {
            try
            {
                if (_logger != null)
                {
                    _logger.LogMessage($"ConnectorEngine appdomain is '{AppDomain.CurrentDomain.FriendlyName}'", LogLevel.DEBUG);
                }
                CheckVersion();
                var model = MyExtractData();

                // In test mode, filtering runs once for each manual-mode setting.
                // GetTestModeSetting removes each setting it reads, so the Any() check ends the
                // loop as soon as the settings run out.
                if (_connector_run_type == ConnectorRunType.TEST)
                {
                    for (int i = _manual_mode_settings?.Count ?? 0; i > 0 && _manual_mode_settings.Any(); i--)
                    {
                        ApplyTestModeFiltering(model);
                    }

                    model.IsTestMode = true;
                }
                return model;
            }
            catch (System.Threading.ThreadAbortException)
            {
                _logger.LogMessage("Connector thread is being aborted", LogLevel.TESTING);
                return null;
            }
            catch (System.Threading.Tasks.TaskCanceledException timeout_ex)
            {
                throw new Exception($"TaskCanceledException message: {timeout_ex.Message}. An API call may have timed out. Check that the API is currently accessible.");
            }
            catch (Exception ex)
            {
                // Only the innermost exception is reported. It is rethrown inside a local try so
                // that a wrapped TaskCanceledException still gets the timeout message, and every
                // other exception is flattened into its type name plus message.
                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }

                try
                {
                    throw ex;
                }
                catch (System.Threading.Tasks.TaskCanceledException)
                {
                    throw new Exception($"TaskCanceledException message: {ex.Message}. An API call may have timed out. Check that the API is currently accessible.");
                }
                catch (Exception inner_ex)
                {
                    throw new Exception(inner_ex.GetType().FullName + ": " + inner_ex.Message);
                }
            }
        }

        /// <summary>
        /// Throws ConnectorOutOfDateException whenever the engine revision differs from the server
        /// revision. Any other failure here, including the NotImplementedException from a connector
        /// that does not override EngineRevision, is wrapped in ConnectorOutOfDateException as
        /// well.
        /// </summary>
        public void CheckVersion()
        {
            string error_message = "Your version of Synergy Server and of this connector are not compatible. Download and install the correct connector version. Connector aborted.";
            try
            {
                if (EngineRevision != ServerRevision)
                {
                    throw new ConnectorOutOfDateException(error_message);
                }
            }
            catch (ConnectorOutOfDateException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ConnectorOutOfDateException(error_message, ex);
            }
        }

        /// <summary>
        /// This is the server revision which this connector engine recognizes. 
        /// This revision must equal the server's minor version number. 
        /// This is intentionally not set to be retrieved from the server so that 
        /// old connectors are unable to access future revisions of the server.
        /// </summary>
        private int ServerRevision
        {
            get { return 9; }
        }

        /// <summary>
        /// Version of the connector engine. This number must agree with the value
        /// returned by ServerRevision. It is abstract so that deriving connectors
        /// are required to think about whether the server should be yelling at them!
        /// </summary>
        protected virtual int EngineRevision
        {
            get { throw new NotImplementedException("This must be implemented in the deriving class"); }
        }

        /// <summary>
        /// Version of the Synergy client this connector is compatible with, if any.
        /// E.g. Return 9 if not compatible with oblazo Synergy 9.0.0, but compatible with
        /// oblazo Synergy 9.1.4.
        /// Default: 0. Compatible with all versions of oblazo Synergy.
        /// Due to bad planning, this was accidentally made virtual and not abstract. 
        /// It really should be abstract and made concrete in BaseConnectorDescriber as it is 
        /// essentially a property of a connector.
        /// </summary>
        public virtual int MinClientRevision
        {
            get { return 0; }
        }

        /// <summary>
        /// Called by the CollectorPreload process before calling the derived MyExtractPreLoadAttributes() method.
        /// This method, once implemented for a new connector, does not need to be
        /// re-implemented.
        /// </summary>
        /// <returns></returns>
        public virtual List<ConnectorCustomField> ExtractPreLoadAttributes()
        {
            try
            {
                // Unlike ExtractData, this method does not check _logger for null.
                _logger.LogMessage($"ConnectorEngine appdomain is '{AppDomain.CurrentDomain.FriendlyName}'", LogLevel.DEBUG);
                return MyExtractPreLoadAttributes();
            }
            catch (Exception ex)
            {
                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }
                throw new Exception(ex.GetType().FullName + ": " + ex.Message);
            }
        }

        /// <summary> 
        /// Should be implemented by all connectors that want to assist users in loading
        /// column attributes when using the Additional Data Load task.
        /// The type of column attributes loaded will depend on where the Additional Data
        /// Load task is used:
        /// 
        /// - When used in a standard job with a preloader: the mapping review screen.
        /// - When used in a manual connector job: the requested entity type configured in 
        ///   the manual connector settings.
        ///   
        /// When no preloader is supported, or the job uses a primary connection >> unmapped
        /// connection relationship, NONE of the ConnectorCustomField attributes are loaded.
        /// 
        /// Return null if the connector does not support this feature.
        /// </summary>
        protected virtual List<ConnectorCustomField> MyExtractPreLoadAttributes()
        {
            return null;
        }

        public virtual void ConnectionTest()
        {
            try
            {
                _logger.LogMessage($"ConnectorEngine appdomain is '{AppDomain.CurrentDomain.FriendlyName}'", LogLevel.DEBUG);
                MyConnectionTest();
            }
            catch (Exception ex)
            {
                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }
                throw new Exception(ex.GetType().FullName + ": " + ex.Message);
            }
        }

        protected virtual void MyConnectionTest()
        {
            throw new Exception("This connector does not support connection testing.");
        }

        protected Folder CreateFolder(string name, List<File> files, AttributeList attributes, List<Folder> folders = null, List<Association> associations = null)
        {
            if (associations == null)
            {
                associations = new List<Association>();
            }
            if (folders == null)
            {
                folders = new List<Folder>();
            }
            var folder = new Folder { Name = name, Files = files, Folders = folders };
            folder.Attributes = attributes;
            folder.Associations = associations;
            return folder;
        }

        public virtual void OnAfterImport()
        {
        }

        public virtual void OnConnectorRunFinish()
        {
        }

        public virtual void OnConnectorRunStart()
        {
        }

        public System.AppDomain AppDomain { get; set; }

        public virtual Dictionary<string, string> RequiredServerSettings { get; set; }

        /// <summary>
        /// Returns "" when the setting is absent or its value is null. Reading a setting removes it
        /// from the list, which shortens the filtering loop in ExtractData.
        /// </summary>
        protected string GetTestModeSetting(string setting_name)
        {
            var setting_value = "";
            if (_manual_mode_settings != null)
            {
                var setting = _manual_mode_settings.FirstOrDefault(s => s.Name == setting_name);
                if (setting != null)
                {
                    if (setting.Value != null)
                    {
                        setting_value = setting.Value;
                    }
                    _manual_mode_settings.Remove(setting); // remove to ensure filter loop count works correctly
                }
            }
            return setting_value;
        }

        /// <summary>
        /// Marks only the first entity that matches the predicate. Listed attributes whose values
        /// are import entities are also marked, and source fields without a mapping are logged and
        /// skipped.
        /// </summary>
        protected void MarkFilterEntityIncluded<T>(IList<T> entity_list, System.Linq.Expressions.Expression<Func<T, bool>> predicate, List<string> attributes_to_include = null) where T : ImportEntity
        {
            Func<T, bool> fun_pred = predicate.Compile();
            var found_item = entity_list.FirstOrDefault(fun_pred);
            if (found_item != null)
            {
                found_item.IncludedInTestMode = true;
                if (attributes_to_include != null)
                {
                    var item_attrib = found_item as AttributedImportEntity;
                    if (item_attrib != null)
                    {
                        foreach (var item in attributes_to_include)
                        {
                            EntityID attribute_id;
                            try
                            {
                                attribute_id = ResolveMappedAttribID(item);
                            }
                            catch (MappingException ex)
                            {
                                _logger.LogMessage($"Source field '{item}' not included in test mode - {ex.Message}", LogLevel.DEBUG);
                                continue;
                            }
                            var attrib = item_attrib.Attributes.FirstOrDefault(a => a.AttributeID == attribute_id);
                            if (attrib != null)
                            {
                                var attrib_entity = attrib.Value as ImportEntity;
                                if (attrib_entity != null)
                                {
                                    attrib_entity.IncludedInTestMode = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        protected virtual void ApplyTestModeFiltering(ModelRoot import_model)
        {
            throw new NotImplementedException("Test Mode has not been overridden and implemented by this connector!");
        }

        /// <summary>
        /// Returns false when no exclusion list was supplied.
        /// </summary>
        protected bool EntityIsExcluded(ConnectorMappingEntityType x)
        {
            return _mapping_exclusions != null && _mapping_exclusions.Any(e => e.mapping_entity_type == x);
        }

        public ILease GetLease()
        {
            return (ILease)GetLifetimeService();
        }

        public virtual bool SkipJobNamingRules() {
            return false;
        }
    }

    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class MappingException : Exception
    {
        public MappingException(string message) : base(message) { }
    }
}
