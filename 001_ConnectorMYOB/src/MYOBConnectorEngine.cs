using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Attribute = Contracts.Data.ImportModel.Attribute;
using Contracts.Data;
using Contracts.Data.ImportModel;
using MYOB.AccountRight.SDK;
using MYOB.AccountRight.SDK.Contracts;
using MYOB.AccountRight.SDK.Contracts.Version2.Contact;
using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;
using MYOB.AccountRight.SDK.Services;
using MYOB.AccountRight.SDK.Services.Contact;
using SynergyServerScripting.Connectors;
using Address = Contracts.Data.ImportModel.Address;
using Contact = Contracts.Data.ImportModel.Contact;
using ContactInfo = MYOB.AccountRight.SDK.Contracts.Version2.Contact.Contact;
using Job = MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger.Job;
using JobService = MYOB.AccountRight.SDK.Services.GeneralLedger.JobService;
using PersonalService = MYOB.AccountRight.SDK.Services.Contact.PersonalService;
using Task = Contracts.Data.ImportModel.Task;
using TaskState = Contracts.Data.ImportModel.TaskState;
using Version = System.Version;

namespace ConnectorMYOB
{
    /// <summary>
    /// Shared extraction logic for the AccountRight connectors; a subclass must set
    /// _api_configuration and _company_file_service before calling ExtractMYOBData.
    /// </summary>
    public abstract class MYOBConnectorEngine : BaseConnectorEngine
    {
        /// <summary>
        /// Records requested per call; each page asks for $top=400 and skips 400 * (page - 1), so
        /// page 3 skips 800.
        /// </summary>
        private const int PAGE_SIZE = 400;
        /// <summary>
        /// The company file service.
        /// </summary>
        protected CompanyFileService _company_file_service;

        /// <summary>
        /// Set by the subclass before extraction; every card and job service is built from it.
        /// </summary>
        protected ApiConfiguration _api_configuration;

        /// <summary>
        /// The import model that holds all the data for the MYOB data.
        /// The root piece of data - companies and contacts can be added from here
        /// </summary>
        protected readonly ModelRoot _import_model;

        /// <summary>
        /// Bool used to specify whether we should import all entities, or only those that are active
        /// </summary>
        private bool _only_active;

        /// <summary>
        /// String List used to specify which contacts or companies should be imported
        /// </summary>
        private List<string> _identifiers;

        /// <summary>
        /// When true a contact is also created for each company card.
        /// </summary>
        private bool _import_company_contacts;

        /// <summary>
        /// Initialises the engine.
        /// </summary>
        /// <param name="connector_instance">The instance of the connector</param>
        /// <param name="logger"></param>
        /// <param name="connector_run_type">A value indicating whether the connector is running in service, preview or manual mode.</param>
        /// <param name="manual_mode_settings">The list of settings that were configured by the user when they manually executed a connector in test mode. Can be null</param>
        /// <param name="mapping_exclusions">The list of mapping exclusions that were configured by the user when they manually executed a connector in test mode. Can be null</param>
        protected MYOBConnectorEngine(ConnectorInfo connector_instance, ILogger logger,
            ConnectorRunType connector_run_type, List<ConnectorManualModeSetting> manual_mode_settings = null,
            List<ConnectorMappingExclusion> mapping_exclusions = null)
            : base(connector_instance, logger, connector_run_type, manual_mode_settings, mapping_exclusions)
        {

            // Forces TLS 1.2 process-wide for all outbound connections, not only for this engine.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            _import_model = new ModelRoot();
        }

        /// <summary>
        /// Extracts the MYOB data into the import model.
        /// </summary>
        /// <param name="key_store">Optional key_store that authenticates against the MYOB Connect server.</param>
        protected void ExtractMYOBData(IOAuthKeyService key_store = null)
        {

            #region import settings

            //only import active items if the setting is on

            var active_only_setting =
                _connector_instance.configuration.First(c => c.name == "Only Import Active Entities");
            // Only the exact string "1" turns the filter on; any other value leaves every record
            // in scope.
            if (active_only_setting != null && active_only_setting.value != null && active_only_setting.value == "1")
            {
                _only_active = true;
            }

            //only import the selected identifiers
            var import_id_setting = _connector_instance.configuration.First(c => c.name == "Identifiers To Import").value;
            // An empty or blank setting leaves _identifiers null, which means no identifier
            // filtering at all.
            if (!string.IsNullOrWhiteSpace(import_id_setting))
            {
                // All spaces are removed before splitting, so "A1, B2" becomes ["A1", "B2"]; an
                // identifier that itself holds a space can never match.
                import_id_setting = import_id_setting.Replace(" ", "");
                _identifiers = import_id_setting.Split(',').ToList();
            }

            //also import a contact for each company
            var import_company_contacts_setting = _connector_instance.configuration.First(c => c.name == "Import Company Contact");
            // As with the active filter, only the exact value "1" enables a contact per company
            // card.
            if (import_company_contacts_setting != null && import_company_contacts_setting.value != null && import_company_contacts_setting.value == "1")
            {
                _import_company_contacts = true;
            }

            #endregion

            //find the configured company file at v2013.3 or above
            var company_files = _company_file_service.GetRange();
            // A file must both match the configured name exactly and report a product version of
            // at least 2013.3; the version is compared numerically, so 2013.10 sorts above 2013.3.
            var company_file =
                company_files.FirstOrDefault(
                    x =>
                    new Version(x.ProductVersion) >= new Version("2013.3") &&
                    x.Name == _connector_instance.configuration.First(c => c.name == "Company File").value);
            // If a company file name is not found, then we cannot continue.
            if (company_file == null)
            {
                // Format argument {1} is the connector name and {0} the file name, so the order of
                // the arguments is reversed from the order in the text.
                throw new InvalidOperationException(string.Format(
                    "Connector terminated: {1} was unable to find the company file named {0}",
                    _connector_instance.configuration.First(c => c.name == "Company File").value,
                    _connector_instance.friendly_name));
            }

            @CompanyFileCredentials company_file_credentials = null;

            // The same credentials are passed with every page request for every card type and for
            // jobs.
            company_file_credentials = new CompanyFileCredentials(
                _connector_instance.configuration.First(c => c.name == "Account Username").value,
                _connector_instance.configuration.First(c => c.name == "Account Password").value
                );

            //start off at page one
            string pagination = "$top={0}&$skip={1}";

            #region Import Customer Contacts

            CustomerService contact_service = new CustomerService(_api_configuration, null, key_store);
            int page_number = 1;
            string page = string.Format(pagination, PAGE_SIZE, PAGE_SIZE * (page_number - 1));
            var contacts = contact_service.GetRange(company_file, page, company_file_credentials);

            // Paging stops at the first empty page, so a card set that is an exact multiple of 400
            // costs one extra empty request.
            while (contacts.Items.Length != 0)
            {

                foreach (var my_contact in contacts.Items)
                {
                    // Individual cards become contacts; non-individual cards become companies,
                    // with the customer ABN taken from the selling details.
                    if (my_contact.IsIndividual)
                    {
                        CreateContact(my_contact);
                    }
                    else
                    {
                        // CreateCompany returns null when the card is filtered out, and
                        // CreateContact then links to no company.
                        var company_model = CreateCompany(my_contact, my_contact.SellingDetails.ABN);
                        if (_import_company_contacts)
                        {
                            CreateContact(my_contact, company_model);
                        }
                    }

                }
                // The next page is fetched only after the current one is processed, so memory
                // holds one page of cards at a time.
                page_number = page_number + 1;
                page = string.Format(pagination, PAGE_SIZE, PAGE_SIZE * (page_number - 1));
                contacts = contact_service.GetRange(company_file, page, company_file_credentials);

            }

            #endregion

            #region Import Employee Contacts


            EmployeeService employee_contact_service = new EmployeeService(_api_configuration, null, key_store);

            page_number = 1;
            page = string.Format(pagination, PAGE_SIZE, PAGE_SIZE * (page_number - 1));
            var employees = employee_contact_service.GetRange(company_file, page, company_file_credentials);

            while (employees.Items.Length != 0)
            {
                // This fetch reuses the page string from the previous request, so it reloads the
                // page that was just read before the loop processes it.
                employees = employee_contact_service.GetRange(company_file, page, company_file_credentials);

                foreach (var my_contact in employees.Items)
                {
                    if (my_contact.IsIndividual)
                    {
                        CreateContact(my_contact);
                    }
                    else
                    {
                        // Employee cards carry no ABN here, so companies from this source get a
                        // null ABN attribute.
                        var company_model = CreateCompany(my_contact, null);
                        if (_import_company_contacts)
                        {
                            CreateContact(my_contact, company_model);
                        }
                    }

                }
                page_number = page_number + 1;
                page = string.Format(pagination, PAGE_SIZE, PAGE_SIZE * (page_number - 1));
                employees = employee_contact_service.GetRange(company_file, page, company_file_credentials);

            }


            #endregion

            #region Import Supplier Contacts

            SupplierService supplier_contact_service = new SupplierService(_api_configuration, null, key_store);

            page_number = 1;
            page = string.Format(pagination, PAGE_SIZE, PAGE_SIZE * (page_number - 1));
            var suppliers = supplier_contact_service.GetRange(company_file, page, company_file_credentials);

            while (suppliers.Items.Length != 0)
            {
                foreach (var my_contact in suppliers.Items)
                {
                    if (my_contact.IsIndividual)
                    {
                        CreateContact(my_contact);
                    }
                    else
                    {
                        // Supplier ABNs come from the buying details rather than the selling
                        // details.
                        var company_model = CreateCompany(my_contact, my_contact.BuyingDetails.ABN);
                        if (_import_company_contacts)
                        {
                            CreateContact(my_contact, company_model);
                        }
                    }

                }
                page_number = page_number + 1;
                page = string.Format(pagination, PAGE_SIZE, PAGE_SIZE * (page_number - 1));
                suppliers = supplier_contact_service.GetRange(company_file, page, company_file_credentials);
            }


            #endregion

            #region Import Personal Contacts

            PersonalService personal_contact_service = new PersonalService(_api_configuration, null, key_store);
            page_number = 1;
            page = string.Format(pagination, PAGE_SIZE, PAGE_SIZE * (page_number - 1));
            var personals = personal_contact_service.GetRange(company_file, page, company_file_credentials);

            while (personals.Items.Length != 0)
            {

                foreach (var my_contact in personals.Items)
                {
                    // Personal cards are always treated as individuals and never produce
                    // companies.
                    CreateContact(my_contact);
                }
                page_number = page_number + 1;
                page = string.Format(pagination, PAGE_SIZE, PAGE_SIZE * (page_number - 1));
                personals = personal_contact_service.GetRange(company_file, page, company_file_credentials);
            }


            #endregion

            #region Only Import Job References

            //create import model and only set reference for the user
            var task_user = new Contact
                {
                    ImportMode = ImportMode.OnlySetReferences
                };
            // The run-as user is referenced only, not created, and is recorded as the creator of
            // every imported task.
            task_user.IdentifyByEntityID(_connector_instance.run_as_user_id);
            var task_list = new List<Task>();


            JobService job_service = new JobService(_api_configuration, null, key_store);

            page_number = 1;
            page = string.Format(pagination, PAGE_SIZE, PAGE_SIZE * (page_number - 1));
            var jobs = job_service.GetRange(company_file, page, company_file_credentials);

            while (jobs.Items.Length != 0)
            {
                // Tasks from all pages are collected so that they can be attached to one project
                // at the end.
                task_list.AddRange(CreateTasks(jobs.Items, task_user));
                page_number = page_number + 1;
                page = string.Format(pagination, PAGE_SIZE, PAGE_SIZE * (page_number - 1));
                jobs = job_service.GetRange(company_file, page, company_file_credentials);
            }

            #endregion

            #region Create Project

            var project = new Project();
            project.ImportMode = ImportMode.InsertOrUpdate;
            // Names the single project after the company file; it is matched by the file ID
            // attribute, so renaming the file does not create a second project.
            project.Name = string.Format("{0} MYOB Data", company_file.Name);
            project.Tasks = task_list;
            project.Attributes = Contracts.Data.ImportModel.AttributeList.Create(new[]
                {
                    CreateAttrib("Project MYOB Company File ID", company_file.Id.ToString())
                });

            project.IdentifyByAttribute(ResolveMappedAttrib(project, "Project MYOB Company File ID"));
            _import_model.Projects.Add(project);
            #endregion
        }

        /// <summary>
        /// The test-mode filters match exactly; an empty setting matches nothing except entities
        /// whose field is equally empty.
        /// </summary>
        protected override void ApplyTestModeFiltering(ModelRoot data)
        {
            var contact_email_filter = GetTestModeSetting("Individual Email");
            var company_name_filter = GetTestModeSetting("Company Name");
            var task_name_filter = GetTestModeSetting("Job Name");

            MarkFilterEntityIncluded(data.Contacts, c => c.Email == contact_email_filter);
            MarkFilterEntityIncluded(data.Companies, c => c.Name == company_name_filter);

            if (!String.IsNullOrWhiteSpace(task_name_filter))
            {
                // First() throws on an empty project list, so the null check below never handles
                // that case.
                var project = data.Projects.First();
                if (project != null)
                {
                    MarkFilterEntityIncluded(data.Projects, p => p == project);
                    MarkFilterEntityIncluded(project.Tasks, t => t.Name == task_name_filter);
                }
            }

            //Remove the attributes since we don't need them for the trial run
            data.Attributes = new List<AttributeEntity>();
        }

        /// <summary>
        /// This method tries to get a contact from the import model based on the mapping the connector user selected in the junction UI
        /// </summary>
        /// <param name="value">The value to search for</param>
        /// <returns></returns>
        private Contact GetContact(object value)
        {
            // Uses whichever attribute the user mapped to the card ID; without that mapping no
            // lookup is possible.
            var mapping =
                _connector_instance.mappings.FirstOrDefault(m => m.source_field == "Contact MYOB Card ID");

            // If a mapping is not found or has set the attribute id to null then return
            if (mapping == null || mapping.attributeid == null)
                return null;

            // The comparison is between boxed objects, so it checks reference identity rather than
            // string equality.
            return _import_model.Contacts.FirstOrDefault(c => c.Attributes.First(a => a.AttributeID == mapping.attributeid).Value == value);
        }

        /// <summary>
        /// Turns one page of jobs into tasks; the dictionary keyed on UID makes a repeated UID
        /// within a page throw on Add.
        /// </summary>
        private List<Task> CreateTasks(Job[] myob_jobs, Contact task_user)
        {
            //Create a dictionary keyed on the internal UID of each job.
            var job_dictionary = new Dictionary<Guid, Task>();

            foreach (var job in myob_jobs)
            {
                // when importing only active entities, skip jobs that are marked inactive
                if (this._only_active)
                {
                    // A job with no active flag at all counts as active and is kept.
                    if (job.IsActive.HasValue && !job.IsActive.Value)
                    {
                        continue;
                    }
                }
                //job progress
                var job_state = new TaskState
                {
                    Name = "Not Started",
                    TaskTypeName = "Generic",
                    ImportMode = ImportMode.OnlySetReferences
                };
                // The state is matched to an existing "Not Started" Generic state by name and
                // type, never created.
                job_state.IdentifyByProperty("Name|TaskTypeName");

                //create and add member jobs to the task list
                var task = new Task
                {
                    ImportMode = ImportMode.InsertOrUpdate,
                    Name = job.Name,
                    Description = job.Description,
                    TaskTypeName = "Generic",
                    Progress = (int)job.PercentComplete,
                    CreatedBy = task_user,
                    State = job_state,
                    StartDate = job.StartDate,
                    DueDate = job.FinishDate,
                    Attributes = Contracts.Data.ImportModel.AttributeList.Create(new[]
                    {
                        CreateAttrib("Task MYOB Job ID", job.UID.ToString()),
                        CreateAttrib("Task MYOB Job Number", job.Number)
                    })
                };
                // Identity is the job UID attribute, so later runs update the same task instead of
                // adding one.
                task.IdentifyByAttribute(ResolveMappedAttrib(task, "Task MYOB Job ID"));
                // A null description is replaced with an empty string after the task is built.
                if (task.Description == null)
                {
                    task.Description = "";
                }
                job_dictionary.Add(job.UID, task);
            }

            // Dictionary value order is not guaranteed to follow the job order returned by the
            // service.
            return job_dictionary.Values.ToList();
        }

        /// <summary>
        /// Creates a contact profile from the contact record in MYOB.
        /// </summary>
        /// <param name="myob_contact">The MYOB contact from which we're going to derive the information.</param>
        /// <param name="company"></param>
        private void CreateContact(ContactInfo myob_contact, Company company = null)
        {
            // If we're set to import only active records, then we skip processing of inactive contacts.
            if (_only_active && !myob_contact.IsActive)
            {
                return;
            }

            // When identifiers are set, a card is kept only if at least one of its identifier
            // values equals a listed entry exactly.
            if (_identifiers != null)
            {
                if (myob_contact.Identifiers == null ||
                    !myob_contact.Identifiers.Any(i => _identifiers.Any(j => j == i.Value)))
                {
                    return;
                }
            }

            var phone1 = "";
            var phone2 = "";
            var phone3 = "";
            Address address = null;
            var website = "";
            var email = "";
            string contact_name = "";

            if (myob_contact.Addresses != null)
            {
                // Only the first address is used; it is the source of phones, address, website,
                // email and contact name.
                var primary_address = myob_contact.Addresses.FirstOrDefault();
                if (primary_address != null)
                {
                    phone1 = primary_address.Phone1;
                    phone2 = primary_address.Phone2;
                    phone3 = primary_address.Phone3;

                    address = CreateContactAddress(primary_address);

                    website = primary_address.Website;
                    if (primary_address.Email != null)
                    {
                        email = primary_address.Email;
                    }

                    if (!String.IsNullOrWhiteSpace(primary_address.ContactName))
                    {
                        contact_name = primary_address.ContactName.Trim();
                    }
                }
            }

            string firstName = myob_contact.FirstName;
            string lastName = myob_contact.LastName;

            // When the card has no first or last name, the address contact name is split at its
            // last space, so "Mary Ann Lee" becomes first "Mary Ann" and last "Lee"; a name with
            // no space becomes the last name only, and a card with no name at all is skipped.
            if (String.IsNullOrWhiteSpace(firstName) && String.IsNullOrWhiteSpace(lastName))
            {
                if (String.IsNullOrWhiteSpace(contact_name))
                {
                    return;
                }

                var last_space_index = contact_name.LastIndexOf(" ", StringComparison.CurrentCultureIgnoreCase);
                if (last_space_index == -1)
                {
                    firstName = "";
                    lastName = contact_name;
                }
                else
                {
                    firstName = contact_name.Substring(0, last_space_index);
                    lastName = contact_name.Substring(last_space_index + 1);
                }
            }

            var model = new Contact
            {
                FirstName = firstName,
                LastName = lastName,
                Email = email,
                Attributes = Contracts.Data.ImportModel.AttributeList.Create(new[]
                {
                    CreateAttrib("Contact MYOB Card ID", myob_contact.UID.ToString()),
                    CreateAttrib("Contact Phone", phone1),
                    CreateAttrib("Contact Phone 2", phone2),
                    CreateAttrib("Contact Phone 3", phone3),
                    CreateAttrib("Contact Address", address),
                    CreateAttrib("Contact Hyperlink", website),
                    CreateAttrib("Contact MYOB Display ID", myob_contact.DisplayID),
                    CreateAttrib("Contact MYOB Card Type", myob_contact.Type),
                })
            };
            // Matched on the card UID, so a company card imported as both company and contact
            // shares one UID across the two entities.
            model.IdentifyByAttribute(ResolveMappedAttrib(model, "Contact MYOB Card ID"));
            if (company != null)
            {
                // The contact is added both to the company's staff and to the root list.
                company.StaffContacts.Add(model);
            }
            _import_model.Contacts.Add(model);
        }

        /// <summary>
        /// Creates a company from the contact record in MYOB.
        /// </summary>
        /// <param name="myob_contact">The MYOB contact from which we're going to derive the information.</param>
        /// <param name="abn"></param>
        private Company CreateCompany(ContactInfo myob_contact, string abn)
        {
            //If we're set to import only active records, then we skip processing of inactive contacts.
            if (_only_active && !myob_contact.IsActive)
            {
                // A null return tells callers that the card was filtered out.
                return null;
            }
            // If we don't have any Identifiers to filter the company record by, just import all active records
            if (_identifiers != null)
            {
                // If do not have a company identifier set then we need to check if the company can be filtered
                if (myob_contact.Identifiers == null || !myob_contact.Identifiers.Any(i => _identifiers.Any(j => j == i.Value)))
                {
                    return null;
                }
            }

            string phone1 = "";
            string phone2 = "";
            string phone3 = "";
            Address address = null;
            string website = "";
            string email = "";
            string fax = "";
            string contactName = "";

            if (myob_contact.Addresses != null)
            {
                var primary_address = myob_contact.Addresses.FirstOrDefault();
                if (primary_address != null)
                {
                    phone1 = primary_address.Phone1;
                    phone2 = primary_address.Phone2;
                    phone3 = primary_address.Phone3;

                    address = CreateContactAddress(primary_address);

                    website = primary_address.Website;
                    // Unlike CreateContact, a null email is kept as null here.
                    email = primary_address.Email;
                    fax = primary_address.Fax;
                    contactName = primary_address.ContactName;
                }
            }

            var model = new Company
            {
                ImportMode = ImportMode.InsertOrUpdate,
                Name = myob_contact.CompanyName,
                Attributes = Contracts.Data.ImportModel.AttributeList.Create(new[]
                {
                    CreateAttrib("Company MYOB Card ID", myob_contact.UID.ToString()),
                    CreateAttrib("Company Phone", phone1),
                    CreateAttrib("Company Phone 2", phone2),
                    CreateAttrib("Company Phone 3", phone3),
                    CreateAttrib("Company Fax", fax),
                    CreateAttrib("Company Address", address),
                    CreateAttrib("Company Email", email),
                    CreateAttrib("Company Hyperlink", website),
                    CreateAttrib("Company MYOB Display ID", myob_contact.DisplayID),
                    CreateAttrib("Company MYOB Card Type", myob_contact.Type),
                    CreateAttrib("Company ABN", abn),
                    CreateAttrib("Company Contact Name", contactName)
                })
            };
            model.IdentifyByAttribute(ResolveMappedAttrib(model, "Company MYOB Card ID"));
            _import_model.Companies.Add(model);
            return model;
        }

        /// <summary>
        /// Returns an import model address based on a MYOB address
        /// </summary>
        /// <param Name="address">The MYOB Address</param>
        /// <returns></returns>
        private Address CreateContactAddress(MYOB.AccountRight.SDK.Contracts.Version2.Contact.Address address)
        {
            // Only street, city, state, country and post code are carried over.
            return new Address
            {
                Address1 = address.Street,
                Suburb = address.City,
                State = address.State,
                Country = address.Country,
                PostCode = address.PostCode

            };
        }
        /// <summary>
        /// The licence ID is fixed; changing it separates this connector from its existing
        /// licences.
        /// </summary>
        public override ConnectorLicenseDetail GetLicenseDetail()
        {
            return new ConnectorLicenseDetail
            {
                ConnectorLicenseId = Guid.Parse("d92ba0c0-fff4-481c-b059-36df4af4e111"),
                RequiresLicense = true
            };
        }
    }
}
