using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ConnectorMYOB;
using Contracts.Data;
using Contracts.Data.ImportModel;
using SynergyHost;
using SynergyServerScripting;
using SynergyServerScripting.Connectors;
using Xunit;

namespace ConnectorMYOB.Tests
{
    /// <summary>The stand-in AccountRight server on the demo data, for all tests.</summary>
    public class MyobServerFixture : IDisposable
    {
        public const string Url = "http://127.0.0.1:18090/";
        private readonly MYOBServer.MyobStandIn _server = new MYOBServer.MyobStandIn(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "demo-data.json"));
        public MyobServerFixture() { _server.Start(Url); }
        public void Dispose() { _server.Stop(); }
    }

    public class ConnectorTests : IClassFixture<MyobServerFixture>
    {
        private static readonly ILogger Logger = new ConnectorRun.ConsoleLogger();

        private static ModelRoot Desktop(ConnectorRunType run_type, params string[] settings)
        {
            var all = Settings("Company File=Demo", "Base API URL=" + MyobServerFixture.Url + "accountright");
            foreach (var setting in Settings(settings))
                all[setting.Key] = setting.Value;
            return ConnectorRun.Extract(typeof(MYOBDesktopDescriber), all, run_type, Logger);
        }

        private static Dictionary<string, string> Settings(params string[] lines)
        {
            return lines.ToDictionary(l => l.Split('=')[0], l => l.Split('=')[1]);
        }

        [Fact]
        public void DescribesBothConnectors()
        {
            var desktop = new MYOBDesktopDescriber();
            var cloud = new MYOBCloudDescriber();
            Assert.Equal("MYOB AccountRight Desktop Connector", desktop.GetFriendlyName());
            Assert.Equal(7, desktop.GetDefaultConfig().Count);
            Assert.Equal(new[] { "Authorisation Code", "API Key", "API Secret" }, cloud.GetDefaultConfig().Skip(6).Select(c => c.name));
            Assert.Equal(23, cloud.GetDefaultMappings().Count);
            Assert.Equal(3, cloud.GetTestModeSetup().Settings.Count);
            Assert.NotNull(desktop.GetLogoSmall(Logger));
            Assert.Equal(Guid.Parse("d92ba0c0-fff4-481c-b059-36df4af4e111"),
                new MYOBDesktopConnectorEngine(new ConnectorInfo(), Logger, ConnectorRunType.Full).GetLicenseDetail().ConnectorLicenseId);
        }

        [Fact]
        public void DesktopImportMakesContactsCompaniesAndTasksAndFilters()
        {
            var model = Desktop(ConnectorRunType.Full, "Import Company Contact=1");
            Assert.Equal(new[] { "Acme Pty Ltd", "Old Traders", "Bolts Supply" }, model.Companies.Select(c => c.Name));
            Assert.Equal(new[] { "Mary Ann Lee", "John Smith", "Retired Person", "Sam Worker", "Pat", "Alex Friend" },
                model.Contacts.Select(c => (c.FirstName + " " + c.LastName).Trim()));
            Assert.Single(model.Companies[0].StaffContacts);
            var project = model.Projects.Single();
            Assert.Equal("Demo MYOB Data", project.Name);
            Assert.Equal(new[] { "Fit-out", "Survey", "Closed job" }, project.Tasks.Select(t => t.Name));
            Assert.Equal(40, project.Tasks[0].Progress);

            // The filters: active cards and jobs only, cards with identifier A or B.
            model = Desktop(ConnectorRunType.Full, "Only Import Active Entities=1", "Identifiers To Import=A, B");
            Assert.Equal(new[] { "Mary Ann Lee", "Sam Worker" }, model.Contacts.Select(c => c.FirstName + " " + c.LastName));
            Assert.Equal("Acme Pty Ltd", model.Companies.Single().Name);
            Assert.Equal(2, model.Projects.Single().Tasks.Count);
        }

        [Fact]
        public void TestModeFlagsOnlyTheNamedEntity()
        {
            var model = Desktop(ConnectorRunType.TEST, "Individual Email=sam@example.com");
            Assert.True(model.IsTestMode);
            Assert.Equal("Sam", model.Contacts.Single(c => c.IncludedInTestMode).FirstName);
            Assert.DoesNotContain(model.Companies, c => c.IncludedInTestMode);
            Assert.Empty(model.Attributes);
        }

        [Fact] // harmless mistake: a company file older than 2013.3 is not used
        public void TooOldCompanyFileIsRefused()
        {
            var ex = Assert.Throws<Exception>(() => Desktop(ConnectorRunType.Full, "Company File=Old"));
            Assert.Contains("unable to find the company file named Old", ex.Message);
        }

        public static string Storage;
        public static object ServerSetting(string class_name, string method_name, Type[] types, object[] args)
        {
            return class_name == "SynergyServer.Entities.Server" && method_name == "GetSetting" && (string)args[0] == "GeneralStorage" ? Storage : null;
        }

        [Fact]
        public void CloudImportExchangesTheCodeOnceAndKeepsTheTokens()
        {
            Storage = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "myob-" + Guid.NewGuid().ToString("N"))).FullName;
            Executor.SetScriptEngine(typeof(ConnectorTests).GetMethod(nameof(ServerSetting)));
            Environment.SetEnvironmentVariable(MYOB.AccountRight.SDK.ApiConfiguration.CloudUrlVariable, MyobServerFixture.Url);
            var settings = Settings("Company File=Demo", "API Key=demo-key", "API Secret=demo-secret", "Authorisation Code=code-2");
            Assert.Equal(3, ConnectorRun.Extract(typeof(MYOBCloudDescriber), settings, ConnectorRunType.Full, Logger).Companies.Count);
            Assert.Contains("access_token", System.IO.File.ReadAllText(Path.Combine(Storage, "MYOBTokens.json")));
            // The code is spent: the second run works only through the kept tokens.
            Assert.Equal(3, ConnectorRun.Extract(typeof(MYOBCloudDescriber), settings, ConnectorRunType.Full, Logger).Companies.Count);
            Directory.Delete(Storage, true);
        }
    }
}
