// The host's part for connector plug-ins: discovers the describers, fills a ConnectorInfo, runs the engine and prints the import model.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Contracts.Data;
using Contracts.Data.ImportModel;
using SynergyServerScripting.Connectors;

namespace SynergyHost
{
    /// <summary>
    /// connector &lt;connector.dll&gt;                                       describes every connector in the assembly
    /// connector &lt;connector.dll&gt; &lt;describer&gt; &lt;settings file&gt; [run type]  runs one (run type Full by default)
    /// The settings file holds "name=value" lines: connector settings and test-mode settings by name.
    /// </summary>
    public static class ConnectorRun
    {
        /// <summary>Source field of each mapped attribute id, for printing.</summary>
        private static readonly Dictionary<long, string> _source_fields = new Dictionary<long, string>();

        public static int Run(string[] args)
        {
            if (args.Length != 1 && args.Length < 3)
            {
                Console.Error.WriteLine("usage: connector <connector.dll> [<describer> <settings file> [run type]]");
                return 2;
            }
            var describers = Assembly.LoadFrom(Path.GetFullPath(args[0])).GetTypes()
                .Where(t => typeof(IConnectorDescriber).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                .OrderBy(t => t.Name).ToList();
            using (var logger = new ConsoleLogger())
            {
                if (args.Length == 1)
                {
                    foreach (var type in describers)
                        Describe(type, logger);
                    return 0;
                }
                var describer_type = describers.FirstOrDefault(t => t.Name == args[1]);
                if (describer_type == null)
                {
                    Console.Error.WriteLine("No describer named " + args[1] + "; found: " + string.Join(", ", describers.Select(t => t.Name)));
                    return 2;
                }
                var run_type = args.Length > 3 ? (ConnectorRunType)Enum.Parse(typeof(ConnectorRunType), args[3], true) : ConnectorRunType.Full;
                try
                {
                    var model = Extract(describer_type, ReadSettings(args[2]), run_type, logger);
                    Print(model);
                    return 0;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Connector failed: " + ex.Message);
                    return 1;
                }
            }
        }

        public static Dictionary<string, string> ReadSettings(string file)
        {
            return System.IO.File.ReadAllLines(file).Where(l => l.Contains("=") && !l.TrimStart().StartsWith("#"))
                .ToDictionary(l => l.Substring(0, l.IndexOf('=')).Trim(), l => l.Substring(l.IndexOf('=') + 1).Trim());
        }

        /// <summary>The engine type is the T of the describer's IConnectorDescriber&lt;T&gt;.</summary>
        public static Type EngineType(Type describer_type)
        {
            return describer_type.GetInterfaces().First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IConnectorDescriber<>)).GetGenericArguments()[0];
        }

        /// <summary>
        /// Every default setting, with the value from the settings when it names it; every default mapping, to
        /// attribute ids 1, 2, 3… in their order; test-mode settings for a test run.
        /// </summary>
        public static ModelRoot Extract(Type describer_type, Dictionary<string, string> settings, ConnectorRunType run_type, ILogger logger)
        {
            var describer = (IConnectorDescriber)Activator.CreateInstance(describer_type);
            var info = new ConnectorInfo { friendly_name = describer.GetFriendlyName(), run_as_user_id = new EntityID(1, 1) };
            foreach (var config in describer.GetDefaultConfig())
            {
                string value;
                if (settings.TryGetValue(config.name, out value))
                    config.value = value;
                info.AddConfiguration(config);
            }
            long attribute_id = 1;
            foreach (var mapping in describer.GetDefaultMappings())
            {
                _source_fields[attribute_id] = mapping.source_field;
                info.AddMapping(new ConnectorMappingInfo(mapping.source_field, new EntityID(attribute_id++, 1, Guid.Empty)));
            }

            List<ConnectorManualModeSetting> manual_settings = null;
            if (run_type == ConnectorRunType.TEST)
            {
                manual_settings = describer.GetTestModeSetup().Settings;
                foreach (var setting in manual_settings)
                {
                    string value;
                    if (settings.TryGetValue(setting.Name, out value))
                        setting.Value = value;
                }
            }
            var engine = (IConnectorEngine)Activator.CreateInstance(EngineType(describer_type), info, logger, run_type, manual_settings, null);
            return engine.ExtractData();
        }

        private static void Describe(Type type, ILogger logger)
        {
            var describer = (IConnectorDescriber)Activator.CreateInstance(type);
            Console.WriteLine("== {0} ({1}, engine {2}, in {3})", describer.GetFriendlyName(), type.Name, EngineType(type).Name, describer.InAssemblyNamed());
            Console.WriteLine("download: {0}", describer.GetDownloadLink());
            Console.WriteLine("logos: small {0} bytes, large {1} bytes", describer.GetLogoSmall(logger)?.Length, describer.GetLogoLarge(logger)?.Length);
            foreach (var config in describer.GetDefaultConfig())
                Console.WriteLine("setting  {0} ({1}) = '{2}'", config.name, config.type, config.value);
            foreach (var mapping in describer.GetDefaultMappings())
                Console.WriteLine("mapping  {0} {1} -> {2} ({3})", mapping.entity_type, mapping.source_field, mapping.destination_field, mapping.attribute_type);
            var test_mode = describer.GetTestModeSetup();
            Console.WriteLine("test mode supported: {0}", test_mode.IsSupported);
            foreach (var setting in test_mode.Settings ?? new List<ConnectorManualModeSetting>())
                Console.WriteLine("test     {0}: {1}.{2}", setting.Name, setting.Type, setting.SourceField);
            var engine = (IConnectorEngine)Activator.CreateInstance(EngineType(type), new ConnectorInfo(), logger, ConnectorRunType.Full, null, null);
            var licence = engine.GetLicenseDetail();
            Console.WriteLine("licence: {0}, required {1}", licence.ConnectorLicenseId, licence.RequiresLicense);
        }

        private static void Print(ModelRoot model)
        {
            Console.WriteLine("test mode: {0}", model.IsTestMode);
            Console.WriteLine("contacts: {0}", model.Contacts.Count);
            foreach (var contact in model.Contacts)
                Console.WriteLine("  contact {0} {1} <{2}>{3} {4}", contact.FirstName, contact.LastName, contact.Email, Flag(contact), Attributes(contact));
            Console.WriteLine("companies: {0}", model.Companies.Count);
            foreach (var company in model.Companies)
                Console.WriteLine("  company {0}, staff {1}{2} {3}", company.Name, company.StaffContacts.Count, Flag(company), Attributes(company));
            foreach (var project in model.Projects)
            {
                Console.WriteLine("project {0}{1} {2}, tasks: {3}", project.Name, Flag(project), Attributes(project), project.Tasks.Count);
                foreach (var task in project.Tasks)
                    Console.WriteLine("  task {0} ({1}%, {2:d}-{3:d}){4} {5}", task.Name, task.Progress, task.StartDate, task.DueDate, Flag(task), Attributes(task));
            }
        }

        private static string Flag(ImportEntity entity)
        {
            return entity.IncludedInTestMode ? " [in test]" : "";
        }

        private static string Attributes(AttributedImportEntity entity)
        {
            return "{" + string.Join("; ", entity.Attributes.Select(a => (_source_fields.ContainsKey(a.AttributeID.ID) ? _source_fields[a.AttributeID.ID] : a.AttributeID.ID.ToString()) + "=" + a.Value)) + "}";
        }

        public class ConsoleLogger : ILogger
        {
            public void LogMessage(string message, LogLevel level) { Console.WriteLine("[{0}] {1}", level, message); }
            public void LogException(string message, Exception ex) { Console.WriteLine("[Error] {0}: {1}", message, ex.Message); }
            public void LogException(Exception exception) { Console.WriteLine("[Error] {0}", exception.Message); }
            public void Dispose() { }
        }
    }
}
