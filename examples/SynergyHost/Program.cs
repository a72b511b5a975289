using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Contracts.Data;
using Contracts.Databases;
using Contracts.Responses;
using SynergyServer;
using SynergyServerScripting;
using SynergyServerScripting.Connectors;
using SynergyServerScripting.Reports;
using Entities = SynergyServerScripting.Entities;

namespace SynergyHost
{
    /// <summary>
    /// The host's part of the Synergy server for scripts and plug-ins: it sets the script engine to the
    /// server stand-in, creates the script classes and calls them as the server would.
    /// Usage: SynergyHost.exe [--settings FILE] VERB [ARGS]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var rest = new List<string>(args);
            string settings = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "server.settings");
            if (rest.Count >= 2 && rest[0] == "--settings")
            {
                settings = rest[1];
                rest.RemoveRange(0, 2);
            }
            string verb = rest.Count > 0 ? rest[0] : "help";
            string[] verb_args = rest.Skip(1).ToArray();

            // The one harmless mistake: a script called before the host set an engine.
            if (verb == "noengine")
                return NoEngine();

            LoadSettings(settings);
            Executor.SetScriptEngine(Engine.RunMethod);
            // Without a "Database" setting the stand-in keeps its tables in a temporary file for this run.
            bool temporary_db = string.IsNullOrEmpty(Engine.GetSetting("Database"));

            try
            {
                switch (verb)
                {
                    case "connector": return ConnectorRun.Run(verb_args);
                    case "scripts": return Scripts();
                    case "task": return RunTask(verb_args);
                    case "events": return Events();
                    case "report": return XsltReports(verb_args);
                    case "graph": return Charts(verb_args);
                    case "address": return Addresses(verb_args);
                    case "workflow": return Workflows();
                    case "gadget": return GadgetAndWebForm(verb_args);
                    default:
                        Console.WriteLine("verbs: scripts | task [minimum] | events | report OUT_DIR | graph OUT_DIR | address \"TEXT\" | workflow | gadget OUT_DIR | noengine | connector ...");
                        return verb == "help" ? 0 : 2;
                }
            }
            finally
            {
                foreach (string line in Engine.Log)
                    Console.WriteLine("  [server log] " + line);
                if (temporary_db && Engine.GetSetting("Database") != null)
                    File.Delete(Engine.GetSetting("Database"));
            }
        }

        /// <summary>Loads the settings file; relative folder settings are taken from the file's folder.</summary>
        static void LoadSettings(string path)
        {
            Engine.LoadSettings(path);
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            foreach (string name in new[] { "GeneralStorage", "ReportFormats" })
            {
                string value = Engine.GetSetting(name);
                if (!string.IsNullOrEmpty(value))
                    Engine.SetSetting(name, Path.GetFullPath(Path.Combine(dir, value)));
            }
        }

        static int NoEngine()
        {
            try
            {
                Console.WriteLine(Entities.User.GetNumberOfUsers(null));
                return 1;
            }
            catch (Exception e)
            {
                Console.WriteLine("refused: " + e.Message);
                return 0;
            }
        }

        /// <summary>Users the server would already have.</summary>
        static EntityID AddUsers(IDatabase db)
        {
            EntityID admin = Entities.User.CreateUser("Ada", "Lovelace", "ada@example.com", "ada", db);
            Entities.User.CreateUser("Grace", "Hopper", "grace@example.com", "grace", db);
            Entities.User.CreateUser("Alan", "Turing", "alan@example.com", "alan", db);
            return admin;
        }

        // Scripts call the server's business logic through Executor.
        static int Scripts()
        {
            using (IDatabase db = Entities.Databases.Create())
            {
                EntityID admin = AddUsers(db);
                Console.WriteLine("users: " + Entities.User.GetNumberOfUsers(db));
                Console.WriteLine("user ids: " + string.Join(", ", Entities.User.GetAllUserIDs(db)));

                long pool = Entities.LicensePool.CreateLicensePool(new LicensePool { Name = "Designers", Description = "CAD seats", Priority = 1, Is_Active = true }, admin, db);
                Entities.LicensePool.CreateLicensePool(new LicensePool { Name = "Retired", Priority = 2, Is_Active = false }, admin, db);
                Console.WriteLine("license pool created: " + pool);
                foreach (LicensePool p in Entities.LicensePool.GetAllLicensePools(true, db))
                    Console.WriteLine("active pool: " + p.Id + " " + p.Name + " by " + p.Created_By);

                EntityID change = new EntityID(500, 1);
                Entities.CADLayout.CreateLayout(change, "Sheet A1", 2, true, admin, db);
                Entities.CADLayout.CreateLayout(change, "Model", 1, false, admin, db);
                foreach (CADLayoutInfo l in Entities.CADLayout.GetCADLayouts(change, false, db))
                    Console.WriteLine("layout: " + l.layout_order + " " + l.layout_name);

                DateTime day = new DateTime(2026, 12, 1, 0, 0, 0, DateTimeKind.Utc);
                IDBCommand usage = db.CreateCommand("INSERT INTO JobUsage (UserID, JobID, StartTimeUtc, Minutes) VALUES (?, ?, ?, ?)");
                usage.AddParameter("?", admin); usage.AddParameter("?", 42); usage.AddParameter("?", day.AddHours(9)); usage.AddParameter("?", 95);
                usage.ExecuteNonQuery();
                foreach (JobUsageData u in Entities.JobUsage.GetJobUsage(day, day.AddDays(1), db))
                    Console.WriteLine("job usage: user " + u.UserId + " job " + u.JobId + " " + u.Minutes + " min");

                IDBCommand issue = db.CreateCommand("INSERT INTO IssueTicket (Title) VALUES (?)");
                issue.AddParameter("?", "Survey mark missing on sheet A1");
                issue.ExecuteNonQuery();
                EntityID issue_id = new EntityID(db.GetLastInsertedID("IssueTicket"), 1);
                Console.WriteLine("issue " + issue_id + ": " + Entities.IssueTracking.IssueTicket.GetIssue(issue_id, db, false).Title);

                ScriptManager.AddScriptedReport(UserListReport.ID, new UserListReport());
                IBaseReport report = Entities.Report.GetScriptedReport(UserListReport.ID);
                Console.WriteLine("scripted report: " + report.GetName());

                try
                {
                    Entities.FileServer.GetFileServers(true, db);
                }
                catch (Exception e)
                {
                    Console.WriteLine("not served: " + e.Message);
                }
            }
            Console.WriteLine("engine calls:");
            foreach (string call in Engine.Calls)
                Console.WriteLine("  " + call);
            return 0;
        }

        // A scheduled task, due by its schedule, run with inputs and a database.
        static int RunTask(string[] args)
        {
            using (IDatabase db = Entities.Databases.Create())
            {
                EntityID admin = AddUsers(db);
                var task = new CountUsersTask();
                task.Create(DateTime.UtcNow.AddMinutes(-5), TimeSpan.FromHours(1), DateTime.MinValue);
                Console.WriteLine("due before first run: " + task.ShouldRun(true));

                var minimum = (PrimitiveScriptInput)task.GetConfigurableInputs().First();
                minimum.type_value = args.Length > 0 ? args[0] : "2";
                OperationResponse response = task.Run(admin, new List<ScriptInput> { minimum }, db);
                Console.WriteLine("run: " + (response.Ok ? "ok" : response.Message));
                Console.WriteLine("due right after: " + task.ShouldRun(true));

                IDBCommand cmd = db.CreateCommand("SELECT COUNT(*) FROM ScriptedTask WHERE TaskID = ?");
                cmd.AddParameter("?", task.GetGuid());
                Console.WriteLine("ScriptedTask rows: " + cmd.ExecuteScalar() + ", last run " + task.GetLastRunTime().ToString("u"));

                var manual = new CountUsersTask();
                manual.Create(DateTime.MinValue);
                Console.WriteLine("manual task due from schedule: " + manual.ShouldRun(true) + ", when called directly: " + manual.ShouldRun(false));
                return response.Ok ? 0 : 1;
            }
        }

        // Server event hooks and server extensions.
        static int Events()
        {
            using (IDatabase db = Entities.Databases.Create())
            {
                EntityID admin = AddUsers(db);
                var events = new NoExecutablesEventScript();
                EntityID folder = new EntityID(77, 1);
                foreach (string file in new[] { "plan.pdf", "setup.exe" })
                {
                    OperationResponse r = events.OnBeforeFileAdd(file, folder, null, db, admin, null, 11);
                    Console.WriteLine("OnBeforeFileAdd " + file + ": " + (r.Ok ? "allowed" : "refused - " + r.Message) + " (event " + r.EventID + ")");
                }
                Console.WriteLine("OnAfterProjectCreated: " + (events.OnAfterProjectCreated(null, db, admin, null, 12).Ok ? "ok" : "refused"));

                // What the administrator's Server Extensions panel stores.
                IDBCommand store = db.CreateCommand("INSERT INTO ExtensionData (ExtensionGUID, FieldName, FieldData) VALUES (?, ?, ?)");
                store.AddParameter("?", SettingsExtension.ID); store.AddParameter("?", "Colour"); store.AddParameter("?", "teal");
                store.ExecuteNonQuery();
                store = db.CreateCommand("INSERT INTO ExtensionData (ExtensionGUID, FieldName, FieldData) VALUES (?, ?, ?)");
                store.AddParameter("?", HostExtensionLibrary.ID); store.AddParameter("?", "Greeting"); store.AddParameter("?", "G'day");
                store.ExecuteNonQuery();

                var extension = new SettingsExtension();
                foreach (string field in new[] { "colour", "Size" })
                {
                    ExtensionResponse r = extension.Query(admin, field, db);
                    Console.WriteLine("extension " + extension.ExtensionName + " Query " + field + ": " + (r.Ok ? r.CustomResponse : r.Message));
                }

                var library = new HostExtensionLibrary();
                Console.WriteLine("library " + library.ExtensionName + " Query Greet%: " + library.Query(admin, "Greet%", db).CustomResponse);
                foreach (KeyValuePair<Guid, Type> e in library.GetAllEvents())
                {
                    var ev = (ServerExtensionEvent)Activator.CreateInstance(e.Value);
                    ExtensionResponse check = ev.Check(admin, "Grace", db, null);
                    Console.WriteLine("event " + ev.ExtensionEventName + ": check " + (check.Ok ? "ok" : check.Message) + ", execute: " + ev.Execute(admin, "Grace", db, null).CustomResponse);
                }
                Console.WriteLine("GetExtensionData of an unknown extension: " + (ServerExtensionLibrary.GetExtensionData(Guid.NewGuid(), "Colour", db) ?? "null"));
            }
            return 0;
        }

        // XSLT reports written to files.
        static int XsltReports(string[] args)
        {
            string dir = args.Length > 0 ? args[0] : ".";
            Directory.CreateDirectory(dir);
            using (IDatabase db = Entities.Databases.Create())
            {
                EntityID admin = AddUsers(db);
                var report = new UserListReport();
                Console.WriteLine("formats of " + report.GetName() + ": " + string.Join(" ", report.GetExtensions()));
                foreach (string ext in new[] { ".html", ".csv", ".xml" })
                {
                    var inputs = new Dictionary<string, ScriptInput>
                    {
                        { "CurrentUser", new PrimitiveScriptInput("CurrentUser", "The user running the report", false, PrimitiveScriptInputType.Entity) { type_value = admin.ToURIString() } }
                    };
                    string file = Path.Combine(dir, "users" + ext);
                    OperationResponse r = report.GenerateReport(inputs, file, db);
                    Console.WriteLine("report " + file + ": " + (r.Ok ? "ok" : r.Message) + ", " + (File.Exists(file) ? new System.IO.FileInfo(file).Length + " bytes" : "no file"));
                }

                var card = new UserCardReport();
                string card_file = Path.Combine(dir, "user-card.xml");
                OperationResponse c = card.GenerateReport(admin, new Dictionary<string, ScriptInput>(), card_file, db);
                Console.WriteLine("entity report " + card_file + ": " + (c.Ok ? "ok" : c.Message) + ", " + (File.Exists(card_file) ? new System.IO.FileInfo(card_file).Length + " bytes" : "no file"));
            }
            return 0;
        }

        // Charts saved to bitmaps.
        static int Charts(string[] args)
        {
            string dir = args.Length > 0 ? args[0] : ".";
            Directory.CreateDirectory(dir);
            using (var graph = new Graph())
            {
                graph.SetAxes("Month", "Hours");
                graph.SetXAxisLabels(new List<string> { "Jan", "Feb", "Mar", "Apr" });
                graph.AddBar("Design", SynergyServerScripting.Reports.Graph.FromHex("#4472C4"), new double[] { 120, 95, 140, 110 });
                graph.AddBar("Survey", SynergyServerScripting.Reports.Graph.FromHex("ED7D31"), new double[] { 60, 80, 45, 70 });
                graph.AddLine("Target", Color.Green, new double[] { 100, 100, 110, 110 }, 4);
                graph.ShowLegend = true;
                graph.DataTable.Visible = true;
                graph.DataTable.Title = "Hours by month";
                Save(graph.SaveToBitmap(1000, 500, 96), Path.Combine(dir, "bars.png"));
            }
            using (var pie = new Graph())
            {
                pie.AddPieSegment("Open", "Open", 12, Color.SteelBlue);
                pie.AddPieSegment("Closed", "Closed", 30, Color.SeaGreen);
                pie.AddPieSegment("On hold", "On hold", 5, Color.Orange, false);
                pie.ShowLegend = true;
                Save(pie.SaveToBitmap(500, 400, 96), Path.Combine(dir, "pie.png"));
            }
            return 0;
        }

        static void Save(Bitmap bitmap, string file)
        {
            using (bitmap)
                bitmap.Save(file, ImageFormat.Png);
            Console.WriteLine("chart " + file + ": " + new System.IO.FileInfo(file).Length + " bytes");
        }

        // Free-text addresses split into their parts.
        static int Addresses(string[] args)
        {
            var texts = args.Length > 0 ? args : new[] { "1 Main St, Springfield VIC 3000", "Level 2, 10 Church St\nRichmond\nNew South Wales 2753", "PO Box 9" };
            foreach (string text in texts)
            {
                Address a = AddressParser.ParseAddress(text);
                Console.WriteLine("\"" + text.Replace("\n", "\\n") + "\" -> address1=" + a.address1 + " | address2=" + a.address2 + " | suburb=" + a.suburb
                    + " | state=" + a.state + " | country=" + a.country + " | postcode=" + a.postcode);
            }
            return 0;
        }

        // Workflow activities and conditions.
        static int Workflows()
        {
            Console.WriteLine("The workflow activities (GetStringValue, GetIntegerValue, GetDateTimeValue, GetRealValue, GetYesNoValue, GetContactValue, GetEnumValueID)");
            Console.WriteLine("derive from System.Activities.CodeActivity: they are compiled, but Mono has no System.Activities runtime, so none is run here.");
            var condition = new AttributeChangedToCondition();
            var changed = new List<AttributeInfo> { new AttributeInfo { name = "Status", value = new AttributeValue("Done") } };
            foreach (string item in new[] { "{job.Status}", "{task.Status}", "{Stage}" })
                foreach (bool is_not in new[] { false, true })
                {
                    var inputs = condition.GetInputs().ToDictionary(i => i.name);
                    ((PrimitiveScriptInput)inputs["item_1"]).type_value = item;
                    ((PrimitiveScriptInput)inputs["item_2"]).type_value = "done";
                    bool passed;
                    string error;
                    condition.Check(new TargetOnly(EntityType.Project), inputs, null, is_not, null, out passed, out error, changed);
                    Console.WriteLine("condition " + (is_not ? "not " : "") + item + " changed to \"done\": " + passed);
                }
            return 0;
        }

        // A gadget's info and the web-form pipeline test.
        static int GadgetAndWebForm(string[] args)
        {
            string dir = args.Length > 0 ? args[0] : ".";
            Directory.CreateDirectory(dir);
            using (IDatabase db = Entities.Databases.Create())
            {
                EntityID admin = AddUsers(db);
                var gadget = new UsersGadget();
                GadgetInfo info = gadget.GetInfo(db);
                Console.WriteLine("gadget " + info.id + " " + info.name + " (" + info.category + ") " + info.default_width + "x" + info.default_height
                    + " sizable=" + info.allow_user_sizing + " header=" + info.show_header + " inputs=" + string.Join(",", info.inputs.Select(i => i.name)));
                GadgetData data;
                if (gadget.Generate(SynergyServerScripting.Gadgets.GadgetExtractionContext.Web, new EntityID(42, 1), new Dictionary<string, ScriptInput>(), admin, db, out data))
                    Console.WriteLine("gadget html: " + data.html);

                foreach (long definition in new long[] { 7, 9 })
                {
                    string file = Path.Combine(dir, "pipeline-" + definition + ".json");
                    OperationResponse r = WebForms.TestPipeline(admin, new EntityID(definition, 1), new EntityID(42, 1), file, db);
                    Console.WriteLine("web form " + definition + " pipeline test: " + (r.Ok ? "ok, " + File.ReadAllText(file) : r.Message));
                }
            }
            return 0;
        }
    }
}
