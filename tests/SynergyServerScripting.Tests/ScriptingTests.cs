using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Contracts.Data;
using Contracts.Databases;
using Contracts.Responses;
using SynergyServer;
using SynergyServerScripting;
using SynergyServerScripting.Connectors;
using SynergyServerScripting.Gadgets;
using SynergyServerScripting.Reports;
using Xunit;
using Entities = SynergyServerScripting.Entities;

public class ScriptingTests : IDisposable
{
    readonly string _dir = Path.Combine(Path.GetTempPath(), "ssst-" + Guid.NewGuid().ToString("N"));
    readonly IDatabase _db;
    readonly EntityID _user;

    public ScriptingTests()
    {
        Directory.CreateDirectory(_dir);
        Engine.SetSetting("Database", Path.Combine(_dir, "server.db"));
        Executor.SetScriptEngine(Engine.RunMethod);
        _db = Entities.Databases.Create();
        _user = Entities.User.CreateUser("Ada", "Lovelace", "ada@example.com", "ada", _db);
    }

    public void Dispose()
    {
        _db.Dispose();
        try { Directory.Delete(_dir, true); } catch (IOException) { }
    }

    class CountTask : SynergyServerScripting.Task
    {
        public Func<OperationResponse> Work = () => new OperationResponse();
        public CountTask() : base(Guid.NewGuid()) { }
        public override string GetName() { return "count"; }
        public override string GetDescription() { return ""; }
        protected override OperationResponse PerformTask(EntityID user_id, Dictionary<string, ScriptInput> inputs, IDatabase db) { return Work(); }
        public override void GetEntitiesToLock(IEntityLocks locks, IDatabase db) { }
    }

    [Fact]
    public void Wrappers_reach_the_engine_with_their_class_method_and_types_and_return_its_answer()
    {
        Entities.User.CreateUser("Grace", "Hopper", "grace@example.com", "grace", _db);
        Assert.Equal(2, Entities.User.GetNumberOfUsers(_db));
        Assert.Contains("SynergyServer.Entities.User::GetNumberOfUsers(IDatabase)", Engine.Calls);
        Entities.LicensePool.CreateLicensePool(new LicensePool { Name = "Old", Is_Active = false }, _user, _db);
        long id = Entities.LicensePool.CreateLicensePool(new LicensePool { Name = "CAD", Is_Active = true }, _user, _db);
        Assert.Equal(new[] { id }, Entities.LicensePool.GetAllLicensePools(true, _db).Select(p => p.Id));
    }

    [Fact] // the harmless mistake: a script called before the host set an engine
    public void A_call_before_an_engine_is_set_is_refused()
    {
        Executor.SetScriptEngine(null);
        var ex = Assert.Throws<Exception>(() => Entities.User.GetNumberOfUsers(_db));
        Assert.Equal("Unable to run scripted method User::GetNumberOfUsers, Error :-Scripting engine not found!", ex.Message);
    }

    [Fact]
    public void A_task_is_due_by_its_schedule_and_a_run_records_itself_and_logs()
    {
        var task = new CountTask();
        task.Create(DateTime.UtcNow.AddHours(1), TimeSpan.FromHours(1), DateTime.MinValue);
        Assert.False(task.ShouldRun(true));
        task.Create(DateTime.UtcNow.AddMinutes(-1), TimeSpan.FromHours(1), DateTime.MinValue);
        Assert.True(task.ShouldRun(true));
        task.Work = () => OperationResponse.Error("no users", "T1");
        task.Run(_user, new ScriptInput[0], _db);
        Assert.False(task.Run(_user, new ScriptInput[0], _db).Ok);
        Assert.False(task.ShouldRun(true));
        IDBCommand rows = _db.CreateCommand("SELECT COUNT(*) FROM ScriptedTask WHERE TaskID = ?");
        rows.AddParameter("?", task.GetGuid());
        Assert.Equal(1L, rows.ExecuteScalar());
        Assert.Contains("Task " + task.GetGuid() + " Error: [T1] no users", Engine.Log);
        task.Work = () => { throw new InvalidOperationException("boom"); };
        Assert.Equal("Unable to run task! Error :- boom", Assert.Throws<Exception>(() => task.Run(_user, new ScriptInput[0], _db)).Message);
        Assert.False(task.IsRunning);
        task.Create(DateTime.MinValue);
        Assert.False(task.ShouldRun(true));
        Assert.True(task.ShouldRun(false));
    }

    [Fact]
    public void Event_hooks_pass_by_default_and_extension_data_is_matched_with_like()
    {
        Assert.Equal(5, new ServerEventScript().OnBeforeFileAdd("a.txt", _user, null, _db, _user, null, 5).EventID);
        Guid ext = Guid.NewGuid();
        IDBCommand cmd = _db.CreateCommand("INSERT INTO ExtensionData (ExtensionGUID, FieldName, FieldData) VALUES (?, ?, ?)");
        cmd.AddParameter("?", ext); cmd.AddParameter("?", "Colour"); cmd.AddParameter("?", "teal");
        cmd.ExecuteNonQuery();
        Assert.Equal("teal", ServerExtension.GetExtensionData(ext, "col%", _db));
        Assert.Null(ServerExtensionLibrary.GetExtensionData(Guid.NewGuid(), "Colour", _db));
    }

    class UsersReport : GlobalXSLTReport
    {
        public UsersReport() : base(SimpleReportType.SearchProjectList) { }
        public override string GetName() { return "users"; }
        public override string GetDescription() { return ""; }
        public override Guid GetGuid() { return Guid.Empty; }
        public override IEnumerable<ScriptInput> GetInputs() { return new ScriptInput[0]; }
        public override bool CanUserAccess(EntityID user_id, IDatabase database) { return true; }
        public override void DoGenerateReport(XmlDocument doc, XmlElement parent, Dictionary<string, ScriptInput> inputs, IDatabase db)
        {
            XmlElement u = doc.CreateElement("User");
            u.SetAttribute("email", Convert.ToString(db.CreateCommand("SELECT Email FROM Users").ExecuteScalar()));
            parent.AppendChild(u);
        }
    }

    [Fact]
    public void An_xslt_report_is_transformed_with_the_format_of_the_output_extension()
    {
        Directory.CreateDirectory(Path.Combine(_dir, "formats"));
        File.WriteAllText(Path.Combine(_dir, "formats", "txt.xslt"), "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'><xsl:output method='text'/>"
            + "<xsl:template match='/'>mail=<xsl:value-of select='//User/@email'/></xsl:template></xsl:stylesheet>");
        Engine.SetSetting("ReportFormats", Path.Combine(_dir, "formats"));
        var inputs = new Dictionary<string, ScriptInput> { { "CurrentUser", new PrimitiveScriptInput("CurrentUser", "", false, PrimitiveScriptInputType.Entity) } };
        string out_file = Path.Combine(_dir, "users.txt");
        Assert.True(new UsersReport().GenerateReport(inputs, out_file, _db).Ok);
        Assert.Equal("mail=ada@example.com", File.ReadAllText(out_file));
        Assert.Equal(new[] { ".txt", ".xml" }, new UsersReport().GetExtensions());
    }

    [Fact]
    public void A_chart_with_a_data_table_is_drawn_at_the_requested_size()
    {
        using (var g = new Graph())
        {
            g.SetXAxisLabels(new List<string> { "Jan", "Feb" });
            g.AddBar("Hours", Graph.FromHex("#336699"), new double[] { 3, 5 });
            g.AddLine("Target", Graph.FromHex("00FF00"), new double[] { 4, 4 });
            g.DataTable.Visible = true;
            using (var bmp = g.SaveToBitmap(400, 300, 96))
                Assert.Equal(new System.Drawing.Size(400, 300), bmp.Size);
        }
        Assert.Throws<Exception>(() => Graph.FromHex("#12345"));
    }

    [Fact]
    public void An_address_is_split_by_its_known_locality_and_gaps_come_from_server_defaults()
    {
        Engine.SetSetting("DefaultCountry", "Australia");
        var known = new List<Locality> { new Locality("Springfield", "Victoria", "VIC", "") };
        Address a = AddressParser.ParseAddress("1 Main St, Springfield Victoria 3000", known);
        Assert.Equal(new[] { "1 Main St", "Springfield", "Victoria", "3000", "Australia" }, new[] { a.address1, a.suburb, a.state, a.postcode, a.country });
        Assert.Equal("PO Box 9", AddressParser.ParseAddress("PO Box 9", known).address1);
        a = AddressParser.ParseAddress("1 Main St, Wales, New South Wales 2000", new List<Locality> { new Locality("Wales", "New South Wales", "NSW", "") });
        Assert.Equal(new[] { "1 Main St", "Wales", "2000" }, new[] { a.address1, a.suburb, a.postcode });
    }

    class ChangedCondition : SynergyServerScripting.Workflows.ConditionInstance
    {
        public ChangedCondition() : base(Guid.Empty) { }
        protected override bool Check(IWorkflowDetails d, Dictionary<string, ScriptInput> i, EntityID p, IDatabase db, out bool passed, out string error, IEnumerable<AttributeInfo> changed = null)
        {
            object v;
            error = null;
            passed = TryResolveFromChangedAttrs(d, changed, (PrimitiveScriptInput)i["item_1"], out v) && "Done".Equals(v);
            return true;
        }
        public override List<ScriptInput> GetInputs() { return null; }
        public override WorkflowConditionInfo GetGeneralInfo() { return null; }
    }

    class Target : IWorkflowDetails
    {
        public EntityType TargetType { get { return EntityType.Project; } }
        public EntityID GetProjectID(IDatabase db) { throw new NotSupportedException(); }
        public void SetActor(ContactInfo actor) { throw new NotSupportedException(); }
        public Contracts.Expressions.Properties.PropertyExpressionInfo GetProperty(string p, Contracts.Expressions.Properties.PropertyExpressionEngine e, IDatabase db) { throw new NotSupportedException(); }
        public Contracts.Expressions.Properties.EntityPropertyExpressionInfo<T> GetEntity<T>(string p, Contracts.Expressions.Properties.PropertyExpressionEngine e, IDatabase db) where T : class, ISynergyEntity { throw new NotSupportedException(); }
        public Dictionary<string, object> GetVariables(IDatabase db) { throw new NotSupportedException(); }
        public string GetTargetPath(IDatabase db) { throw new NotSupportedException(); }
    }

    [Theory] // conditions run here; the System.Activities activities only compile (no runtime on Mono)
    [InlineData("{job.Status}", false, true)]
    [InlineData("{job.Status}", true, false)]
    [InlineData("{task.Status}", false, false)]
    public void A_workflow_condition_reads_changed_attributes_of_its_target_and_can_be_negated(string item, bool is_not, bool expected)
    {
        var inputs = new Dictionary<string, ScriptInput> { { "item_1", new PrimitiveScriptInput("item_1", "", false, PrimitiveScriptInputType.String) { type_value = item } } };
        var changed = new[] { new AttributeInfo { name = "status", value = new AttributeValue("Done") } };
        bool passed;
        string error;
        Assert.True(new ChangedCondition().Check(new Target(), inputs, _user, is_not, _db, out passed, out error, changed));
        Assert.Equal(expected, passed);
    }

    class UsersGadget : Gadget
    {
        public UsersGadget() : base(Guid.Empty) { }
        public override string Name { get { return "users"; } }
        public override string Description { get { return ""; } }
        public override string Category { get { return "admin"; } }
        public override bool Generate(GadgetExtractionContext c, EntityID p, Dictionary<string, ScriptInput> i, EntityID u, IDatabase db, out GadgetData d) { d = null; return false; }
        protected override List<ScriptInput> GetScriptInputs(IDatabase db) { return new List<ScriptInput> { new PrimitiveScriptInput("Title", "", true, PrimitiveScriptInputType.String) }; }
    }

    [Fact]
    public void A_gadget_describes_itself_and_a_web_form_pipeline_test_goes_to_the_server()
    {
        GadgetInfo info = new UsersGadget().GetInfo(_db);
        Assert.Equal(new object[] { "users", "admin", 522, "Title" }, new object[] { info.name, info.category, info.default_width, info.inputs.Single().name });
        Engine.SetSetting("WebFormDefinitions", "7");
        string json = Path.Combine(_dir, "result.json");
        Assert.True(WebForms.TestPipeline(_user, new EntityID(7, 1), new EntityID(42, 1), json, _db).Ok);
        Assert.Contains("\"job_id\":42", File.ReadAllText(json));
        Assert.False(WebForms.TestPipeline(_user, new EntityID(9, 1), new EntityID(42, 1), json, _db).Ok);
    }
}
