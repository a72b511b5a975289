using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using Contracts.Data;
using Contracts.Data.ImportModel;
using Contracts.Databases;
using SynergyServer;
using SynergyServerScripting;
using SynergyServerScripting.Connectors;
using SynergyServerScripting.Reports;
using Xunit;
using Entities = SynergyServerScripting.Entities;

// Faults in 009's files, each shown by a plain run.
public class MendedFaultTests : IDisposable
{
    readonly string _dir = Path.Combine(Path.GetTempPath(), "ssmf-" + Guid.NewGuid().ToString("N"));
    readonly IDatabase _db;

    public MendedFaultTests()
    {
        Directory.CreateDirectory(_dir);
        Engine.SetSetting("Database", Path.Combine(_dir, "server.db"));
        Executor.SetScriptEngine(Engine.RunMethod);
        _db = Entities.Databases.Create();
    }

    public void Dispose()
    {
        _db.Dispose();
        try { Directory.Delete(_dir, true); } catch (IOException) { }
    }

    class EmptyReport : GlobalXSLTReport
    {
        public EmptyReport() : base(SimpleReportType.SearchProjectList) { }
        public override string GetName() { return "empty"; }
        public override string GetDescription() { return ""; }
        public override Guid GetGuid() { return Guid.Empty; }
        public override IEnumerable<ScriptInput> GetInputs() { return new ScriptInput[0]; }
        public override bool CanUserAccess(EntityID user_id, IDatabase database) { return true; }
        public override void DoGenerateReport(XmlDocument doc, XmlElement parent, Dictionary<string, ScriptInput> inputs, IDatabase db) { }
    }

    // A save or transform error was dropped and the report answered success with no output file.
    [Fact]
    public void A_report_in_a_format_with_no_xslt_is_an_error()
    {
        Directory.CreateDirectory(Path.Combine(_dir, "formats"));
        Engine.SetSetting("ReportFormats", Path.Combine(_dir, "formats"));
        var inputs = new Dictionary<string, ScriptInput> { { "CurrentUser", new PrimitiveScriptInput("CurrentUser", "", false, PrimitiveScriptInputType.Entity) } };
        var response = new EmptyReport().GenerateReport(inputs, Path.Combine(_dir, "empty.pdf"), _db);
        Assert.False(response.Ok);
        Assert.False(System.IO.File.Exists(Path.Combine(_dir, "empty.pdf")));
    }

    class PlainEngine : BaseConnectorEngine
    {
        public PlainEngine(ConnectorRunType run_type) : base(new ConnectorInfo(), null, run_type) { }
        protected override int EngineRevision { get { return 9; } }
        public override ModelRoot MyExtractData() { return new ModelRoot(); }
        public override ConnectorLicenseDetail GetLicenseDetail() { return new ConnectorLicenseDetail(); }
    }

    // A test run without manual-mode settings threw a NullReferenceException instead of returning the model.
    [Fact]
    public void A_test_run_without_manual_mode_settings_returns_the_model()
    {
        Assert.True(new PlainEngine(ConnectorRunType.TEST).ExtractData().IsTestMode);
    }

    // The serialization constructor did not call the base one, so the message and cause were lost.
    [Fact]
    public void An_out_of_date_exception_keeps_its_message_and_cause_when_serialized()
    {
        var formatter = new BinaryFormatter();
        var stream = new MemoryStream();
        formatter.Serialize(stream, new ConnectorOutOfDateException("versions differ", new InvalidOperationException("cause")));
        stream.Position = 0;
        var copy = (ConnectorOutOfDateException)formatter.Deserialize(stream);
        Assert.Equal("versions differ", copy.Message);
        Assert.Equal("cause", copy.InnerException.Message);
    }
}
