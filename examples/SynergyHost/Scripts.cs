using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Contracts.Data;
using Contracts.Databases;
using Contracts.Responses;
using Contracts.ServiceContracts;
using SynergyServerScripting;
using SynergyServerScripting.Gadgets;
using SynergyServerScripting.Reports;
using Entities = SynergyServerScripting.Entities;

namespace SynergyHost
{
    // The scripts a Synergy administrator would load into the server; the host creates and calls them as the server does.

    /// <summary>A scheduled task that counts the users and fails when there are fewer than "Minimum".</summary>
    public class CountUsersTask : SynergyServerScripting.Task
    {
        public static readonly Guid ID = new Guid("3f1f7f5e-0c1a-4d7e-9a53-0d4f3b1b2a11");

        public CountUsersTask() : base(ID) { }

        public override string GetName() { return "Count users"; }
        public override string GetDescription() { return "Logs how many users the server has."; }

        public override IEnumerable<ScriptInput> GetConfigurableInputs()
        {
            return new List<ScriptInput> { new PrimitiveScriptInput("Minimum", "Fewest users expected", true, PrimitiveScriptInputType.Int) };
        }

        protected override OperationResponse PerformTask(EntityID user_id, Dictionary<string, ScriptInput> inputs, IDatabase db)
        {
            int users = Entities.User.GetNumberOfUsers(db);
            Log("Server has " + users + " users", ServerTaskLogLevel.General);
            ScriptInput min;
            if (inputs.TryGetValue("Minimum", out min) && min.HasValue && users < int.Parse(((PrimitiveScriptInput)min).type_value))
                return OperationResponse.Error("Fewer than " + ((PrimitiveScriptInput)min).type_value + " users", "HOST0001");
            return new OperationResponse();
        }

        public override void GetEntitiesToLock(IEntityLocks locks, IDatabase db) { }
    }

    /// <summary>Refuses executables added to a job and logs each job created.</summary>
    public class NoExecutablesEventScript : ServerEventScript
    {
        public override OperationResponse OnBeforeFileAdd(string file, EntityID folder_id, FileChangeData change_data, IDatabase database,
            EntityID user_id, IClient client, long client_event_id)
        {
            if (file.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
                return OperationResponse.Error(client_event_id, "Executables may not be added: " + file, "HOST0002");
            return base.OnBeforeFileAdd(file, folder_id, change_data, database, user_id, client, client_event_id);
        }
    }

    /// <summary>A server extension whose Query answers the extension data field named in custom_data.</summary>
    public class SettingsExtension : ServerExtension
    {
        public static readonly Guid ID = new Guid("9b0d3c57-43f4-4a36-9f0e-1c2f6a5d7e21");

        public SettingsExtension() : base("Settings extension", ID) { }

        public override ExtensionResponse Check(EntityID user_id, string custom_data, IDatabase database) { return new ExtensionResponse(); }
        public override ExtensionResponse Execute(EntityID user_id, string custom_data, IDatabase database) { return new ExtensionResponse(); }
        public override ExtensionResponse Install(IDatabase db) { return new ExtensionResponse(); }

        public override ExtensionResponse Query(EntityID user_id, string custom_data, IDatabase database)
        {
            string value = GetExtensionData(ExtensionGuid, custom_data, database);
            if (value == null)
                return new ExtensionResponse("No extension data " + custom_data, "HOST0003");
            return new ExtensionResponse { CustomResponse = value };
        }
    }

    /// <summary>A library of extension events.</summary>
    public class HostExtensionLibrary : ServerExtensionLibrary
    {
        public static readonly Guid ID = new Guid("5a7c2e10-8d3b-4f5e-b1a2-6c9d0e3f4a31");

        public HostExtensionLibrary() : base("Host library", ID) { }

        public override Dictionary<Guid, Type> GetAllEvents()
        {
            return new Dictionary<Guid, Type> { { GreetEvent.ID, typeof(GreetEvent) } };
        }

        public override ExtensionResponse Query(EntityID user_id, string custom_data, IDatabase database)
        {
            return new ExtensionResponse { CustomResponse = GetExtensionData(ExtensionGuid, custom_data, database) };
        }
    }

    public class GreetEvent : ServerExtensionEvent
    {
        public static readonly Guid ID = new Guid("0c4e1b2a-7f3d-4e6a-9b8c-1d2e3f4a5b41");

        public GreetEvent() : base("Greet", ID) { }

        public override ExtensionResponse Check(EntityID user_id, string custom_data, IDatabase database, IClient client)
        {
            return string.IsNullOrEmpty(custom_data) ? new ExtensionResponse("Nobody to greet", "HOST0004") : new ExtensionResponse();
        }

        public override ExtensionResponse Execute(EntityID user_id, string custom_data, IDatabase database, IClient client)
        {
            return new ExtensionResponse { CustomResponse = "Hello " + custom_data + " from user " + user_id };
        }
    }

    /// <summary>A global XSLT report listing the users.</summary>
    public class UserListReport : GlobalXSLTReport
    {
        public static readonly Guid ID = new Guid("7e2d9c31-5b4a-4c8d-8e1f-2a3b4c5d6e51");

        public UserListReport() : base(SimpleReportType.SearchProjectList) { }

        public override string GetName() { return "User list"; }
        public override string GetDescription() { return "All users of the server."; }
        public override Guid GetGuid() { return ID; }
        public override IEnumerable<ScriptInput> GetInputs() { return new List<ScriptInput>(); }
        public override bool CanUserAccess(EntityID user_id, IDatabase database) { return true; }

        public override void DoGenerateReport(XmlDocument doc, XmlElement parent_elem, Dictionary<string, ScriptInput> inputs, IDatabase db)
        {
            using (var cmd = db.Connection.CreateCommand())
            {
                cmd.CommandText = "SELECT ID, FirstName || ' ' || LastName, Email FROM Users ORDER BY ID";
                using (var r = cmd.ExecuteReader())
                    while (r.Read())
                    {
                        XmlElement user = doc.CreateElement("User");
                        user.SetAttribute("id", r.GetInt64(0).ToString());
                        user.SetAttribute("name", r.GetString(1));
                        user.SetAttribute("email", r.GetString(2));
                        parent_elem.AppendChild(user);
                    }
            }
        }
    }

    /// <summary>An entity XSLT report on one user.</summary>
    public class UserCardReport : EntityXSLTReport
    {
        public UserCardReport() : base(EntityType.Contact, SimpleReportType.Contact) { }

        public EntityType EntityType { get { return EntityType.Contact; } }
        public override string GetName() { return "User card"; }
        public override string GetDescription() { return "One user."; }
        public override Guid GetGuid() { return new Guid("1d3f5a7c-9e2b-4d6f-8a1c-3e5f7a9c1b61"); }
        public override IEnumerable<ScriptInput> GetInputs() { return new List<ScriptInput>(); }
        public override bool CanUserAccess(EntityID user_id, IDatabase database) { return true; }
        public override bool CanUserAccess(EntityID reporting_on_id, EntityID reporter_id, IDatabase database) { return true; }

        public override void DoGenerateReport(EntityID id, XmlDocument doc, XmlElement parent_elem, Dictionary<string, ScriptInput> inputs, IDatabase db)
        {
            IDBCommand cmd = db.CreateCommand("SELECT Email FROM Users WHERE ID = ?");
            cmd.AddParameter("?", id);
            XmlElement user = doc.CreateElement("User");
            user.SetAttribute("id", id.ID.ToString());
            user.SetAttribute("email", Convert.ToString(cmd.ExecuteScalar()));
            parent_elem.AppendChild(user);
        }
    }

    /// <summary>A dashboard gadget with one input.</summary>
    public class UsersGadget : Gadget
    {
        public UsersGadget() : base(new Guid("2b4d6f81-a3c5-4e7f-9b1d-3f5a7c9e1d71")) { }

        public override string Name { get { return "Users"; } }
        public override string Description { get { return "How many users the server has."; } }
        public override string Category { get { return "Administration"; } }
        public override bool AllowUserSizing { get { return true; } }

        public override bool Generate(GadgetExtractionContext context, EntityID project_id, Dictionary<string, ScriptInput> inputs,
            EntityID user_id, IDatabase db, out GadgetData data)
        {
            data = new GadgetData { html = "<p>" + Entities.User.GetNumberOfUsers(db) + " users</p>" };
            return true;
        }

        protected override List<ScriptInput> GetScriptInputs(IDatabase db)
        {
            return new List<ScriptInput> { new PrimitiveScriptInput("Title", "Gadget title", true, PrimitiveScriptInputType.String) };
        }
    }
}
