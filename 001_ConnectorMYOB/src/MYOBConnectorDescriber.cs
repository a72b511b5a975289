/*
 * Holds what every MYOB connector describer shares: constant names for core settings, source
 * fields and test mode settings, and the default mappings that pair each source field with a
 * target attribute. It also supplies the core default configuration, logos read from embedded
 * resources and the test mode setup. Subclasses such as MYOBCloudDescriber supply their name and
 * download link and extend the default configuration. The default lists are built anew on each
 * call, so a caller may change the list it gets back.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Contracts.Data;
using SynergyServerScripting.Connectors;

namespace ConnectorMYOB
{
    /// <summary>
    /// The constraint ties each concrete describer to a MYOBConnectorEngine subclass, as
    /// MYOBCloudDescriber does with MYOBCloudConnectorEngine.
    /// </summary>
    public abstract class MYOBConnectorDescriber<T> : BaseConnectorDescriber <T> where T : MYOBConnectorEngine
    {
        /// <summary>
        /// Setting names shared by every MYOB describer; GetDefaultConfig uses them as the names of
        /// the entries it creates.
        /// </summary>
        public static class CoreSettings
        {
            public const string USERNAME = "Account Username";
            public const string PASSWORD = "Account Password";
            public const string COMPANY_FILE = "Company File";
            public const string ONLY_ACTIVE = "Only Import Active Entities";
            public const string IDENTIFIERS = "Identifiers To Import";
            public const string IMPORT_COMPANY_CONTACT = "Import Company Contact";
        }

        /// <summary>
        /// Each source field name starts with its entity, and GetDefaultMappings pairs it with a
        /// target attribute. Contact and Company keep separate names even for the same kind of
        /// value, such as phone or address.
        /// </summary>
        public static class SourceFields
        {
            public const string CONTACT_MYOB_ID = "Contact MYOB Card ID";
            public const string CONTACT_PHONE = "Contact Phone";
            public const string CONTACT_PHONE_2 = "Contact Phone 2";
            public const string CONTACT_PHONE_3 = "Contact Phone 3";
            public const string CONTACT_ADDRESS = "Contact Address";
            public const string CONTACT_HYPERLINK = "Contact Hyperlink";
            public const string CONTACT_MYOB_DISPLAY_ID = "Contact MYOB Display ID";
            public const string CONTACT_MYOB_CARD_TYPE = "Contact MYOB Card Type";

            public const string COMPANY_MYOB_ID = "Company MYOB Card ID";
            public const string COMPANY_PHONE = "Company Phone";
            public const string COMPANY_PHONE_2 = "Company Phone 2";
            public const string COMPANY_PHONE_3 = "Company Phone 3";
            public const string COMPANY_FAX = "Company Fax";
            public const string COMPANY_ADDRESS = "Company Address";
            public const string COMPANY_EMAIL = "Company Email";
            public const string COMPANY_HYPERLINK = "Company Hyperlink";
            public const string COMPANY_MYOB_DISPLAY_ID = "Company MYOB Display ID";
            public const string COMPANY_MYOB_CARD_TYPE = "Company MYOB Card Type";
            public const string COMPANY_ABN = "Company ABN";
            public const string COMPANY_CONTACT_NAME = "Company Contact Name";

            public const string PROJECT_MYOB_COMPANY_FILE_ID = "Project MYOB Company File ID";

            public const string TASK_MYOB_JOB_ID = "Task MYOB Job ID";
            public const string TASK_MYOB_JOB_NUMBER = "Task MYOB Job Number";
        }

        /// <summary>
        /// Names of the embedded resources read by the logo methods. A manifest resource name is
        /// built from the project's default namespace and the file's path, so moving or renaming an
        /// image file means updating these.
        /// </summary>
        private const string SMALL_LOGO = "ConnectorMYOB.LogoSmall.png";
        private const string LARGE_LOGO = "ConnectorMYOB.LogoLarge.png";

        /// <summary>
        /// Public, so other code can use the same names that GetTestModeSetup gives its three
        /// settings.
        /// </summary>
        public const string MANUAL_INDIVIDUAL_EMAIL = "Individual Email";
        public const string MANUAL_COMPANY_NAME = "Company Name";
        public const string MANUAL_JOB_NAME = "Job Name";

        /// <summary>
        /// Declared abstract again, so each concrete MYOB describer must supply its own download
        /// link and friendly name.
        /// </summary>
        public abstract override string GetDownloadLink();
        public abstract override string GetFriendlyName();

        /// <summary>
        /// Builds a new list on each call, pairing every source field with a target attribute name
        /// and type under its entity type. The same target name, such as MYOB ID or Phone, appears
        /// under both Contact and Company, and only the entity type tells them apart. Only the two
        /// address fields use AttributeType.Address.
        /// </summary>
        public override IList<ConnectorDefaultMapping> GetDefaultMappings()
        {
            return new List<ConnectorDefaultMapping>
            {
                new ConnectorDefaultMapping(ConnectorMappingEntityType.Contact, SourceFields.CONTACT_MYOB_ID, "MYOB ID", AttributeType.String),
                new ConnectorDefaultMapping(ConnectorMappingEntityType.Contact, SourceFields.CONTACT_PHONE, "Phone", AttributeType.String),
                new ConnectorDefaultMapping(ConnectorMappingEntityType.Contact, SourceFields.CONTACT_PHONE_2, "Phone 2", AttributeType.String),
                new ConnectorDefaultMapping(ConnectorMappingEntityType.Contact, SourceFields.CONTACT_PHONE_3, "Phone 3", AttributeType.String),
                new ConnectorDefaultMapping(ConnectorMappingEntityType.Contact, SourceFields.CONTACT_ADDRESS, "Address", AttributeType.Address),
                new ConnectorDefaultMapping(ConnectorMappingEntityType.Contact, SourceFields.CONTACT_HYPERLINK, "Hyperlink", AttributeType.String),
                new ConnectorDefaultMapping(ConnectorMappingEntityType.Contact, SourceFields.CONTACT_MYOB_DISPLAY_ID, "MYOB Display ID", AttributeType.String),
                new ConnectorDefaultMapping(ConnectorMappingEntityType.Contact, SourceFields.CONTACT_MYOB_CARD_TYPE, "MYOB Card Type", AttributeType.String),

                new ConnectorDefaultMapping(ConnectorMappingEntityType.Company, SourceFields.COMPANY_MYOB_ID, "MYOB ID", AttributeType.String),
                new ConnectorDefaultMapping(ConnectorMappingEntityType.Company, SourceFields.COMPANY_PHONE, "Phone", AttributeType.String),
                new ConnectorDefaultMapping(ConnectorMappingEntityType.Company, SourceFields.COMPANY_PHONE_2, "Phone 2", AttributeType.String),
                new ConnectorDefaultMapping(ConnectorMappingEntityType.Company, SourceFields.COMPANY_PHONE_3, "Phone 3", AttributeType.String),
                new ConnectorDefaultMapping(ConnectorMappingEntityType.Company, SourceFields.COMPANY_FAX, "Fax", AttributeType.String),
                new ConnectorDefaultMapping(ConnectorMappingEntityType.Company, SourceFields.COMPANY_ADDRESS, "Address", AttributeType.Address),
                new ConnectorDefaultMapping(ConnectorMappingEntityType.Company, SourceFields.COMPANY_EMAIL, "Email", AttributeType.String),
                new ConnectorDefaultMapping(ConnectorMappingEntityType.Company, SourceFields.COMPANY_HYPERLINK, "Hyperlink", AttributeType.String),
                new ConnectorDefaultMapping(ConnectorMappingEntityType.Company, SourceFields.COMPANY_MYOB_DISPLAY_ID, "MYOB Display ID", AttributeType.String),
                new ConnectorDefaultMapping(ConnectorMappingEntityType.Company, SourceFields.COMPANY_MYOB_CARD_TYPE, "MYOB Card Type", AttributeType.String),
                new ConnectorDefaultMapping(ConnectorMappingEntityType.Company, SourceFields.COMPANY_ABN, "ABN", AttributeType.String),
                new ConnectorDefaultMapping(ConnectorMappingEntityType.Company, SourceFields.COMPANY_CONTACT_NAME, "Contact Name", AttributeType.String),

                new ConnectorDefaultMapping(ConnectorMappingEntityType.Project, SourceFields.PROJECT_MYOB_COMPANY_FILE_ID, "MYOB Company File ID", AttributeType.String),

                new ConnectorDefaultMapping(ConnectorMappingEntityType.Task, SourceFields.TASK_MYOB_JOB_ID, "MYOB Job ID", AttributeType.String),
                new ConnectorDefaultMapping(ConnectorMappingEntityType.Task, SourceFields.TASK_MYOB_JOB_NUMBER , "MYOB Job Number", AttributeType.String)
            };
        }

        public override IList<ConnectorConfigInfo> GetDefaultConfig()
        {
           // Returns a fresh list on each call, so a subclass can append its own settings, as
           // MYOBCloudDescriber does, without changing the list another call receives.
           return new List<ConnectorConfigInfo>()
            {
                new ConnectorConfigInfo()
                {
                    // Username is the only setting here with a non-empty default, Administrator.
                    // The two Bool settings start empty, and a blank identifier list means
                    // entities are imported whatever their identifiers, per its description.
                    name = CoreSettings.USERNAME,
                    value = "Administrator",
                    type = ConnectorConfigInfoType.String,
                    description = "The MYOB account username."
                },
                new ConnectorConfigInfo()
                {
                    name = CoreSettings.PASSWORD,
                    value = "",
                    type = ConnectorConfigInfoType.Password,
                    description = "The MYOB account password."
                },
                new ConnectorConfigInfo()
                {
                    name = CoreSettings.COMPANY_FILE,
                    value = "",
                    type = ConnectorConfigInfoType.String,
                    description = "The name of the MYOB company file."
                },
                new ConnectorConfigInfo()
                {
                    name = CoreSettings.ONLY_ACTIVE,
                    value = "",
                    type = ConnectorConfigInfoType.Bool,
                    description = "Restricts the connector to only import entities marked as active."
                },
                new ConnectorConfigInfo()
                {
                    name = CoreSettings.IDENTIFIERS,
                    value = "",
                    type = ConnectorConfigInfoType.String,
                    description = "The comma separated indentifiers that an entity must have selected to be imported (eg. A, D, Q). Leave blank to import entities regardless of their indentifiers."
                },
                new ConnectorConfigInfo()
                {
                    name = CoreSettings.IMPORT_COMPANY_CONTACT,
                    value = "",
                    type = ConnectorConfigInfoType.Bool,
                    description = "For each company, also import a contact using the contact name field and the company details."
                }
            };
        }

        /// <summary>
        /// Loads the small logo from the assembly's embedded resources. Any exception is logged
        /// with the resource name and null is returned, so callers must cope with a missing logo.
        /// </summary>
        public override byte[] GetLogoSmall(ILogger logger)
        {
            try
            {
                // GetManifestResourceStream returns null rather than throwing when no resource has
                // this name, so a wrong name reaches GetResourceImageBytes as a null stream.
                return GetResourceImageBytes(Assembly.GetExecutingAssembly().GetManifestResourceStream(SMALL_LOGO));
            }
            catch (System.Exception exception)
            {
                logger.LogException(SMALL_LOGO, exception);
                return null;
            }
        }

        /// <summary>
        /// Mirrors GetLogoSmall with the large image resource; keep the two alike when changing how
        /// failures are handled.
        /// </summary>
        public override byte[] GetLogoLarge(ILogger logger)
        {
            try
            {
                return GetResourceImageBytes(Assembly.GetExecutingAssembly().GetManifestResourceStream(LARGE_LOGO));
            }
            catch (System.Exception exception)
            {
                logger.LogException(LARGE_LOGO, exception);
                return null;
            }
        }

        /// <summary>
        /// Marks test mode as supported and lists the three values a user can enter: a contact's
        /// email, a company's exact name and a job's exact name. Each value is tied to an entity
        /// type and the source field it is meant to match.
        /// </summary>
        public override ConnectorManualModeSetup GetTestModeSetup()
        {
            ConnectorManualModeSetup manual_setup = new ConnectorManualModeSetup()
            {
                IsSupported = true,
                Settings = new List<ConnectorManualModeSetting>()
                {
                    new ConnectorManualModeSetting()
                    {
                        // Type and SourceField say which entity the entered value selects and
                        // which of its fields it names. The job setting uses the Task type, in
                        // line with the TASK_MYOB_JOB mappings in GetDefaultMappings.
                        Name = MANUAL_INDIVIDUAL_EMAIL,
                        Type = ConnectorMappingEntityType.Contact,
                        SourceField = "Email",
                        Description = "Enter the email of an individual contact to import from MYOB"
                    },
                    new ConnectorManualModeSetting()
                    {
                        Name = MANUAL_COMPANY_NAME,
                        Type = ConnectorMappingEntityType.Company,
                        SourceField = "Name",
                        Description = "Enter the exact name of a company to import from MYOB"
                    },
                    new ConnectorManualModeSetting()
                    {
                        Name = MANUAL_JOB_NAME,
                        Type = ConnectorMappingEntityType.Task,
                        SourceField = "Name",
                        Description = "Enter the exact name of a job in MYOB to import into oblazo Synergy as a task"
                    }
                }
            };

            return manual_setup;
        }
    }
}
