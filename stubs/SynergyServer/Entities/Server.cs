// Stand-in of the server's Server entity: settings from the settings file, the server log, and the XSLT report formats kept in a folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Contracts.Data;
using Contracts.Databases;

namespace SynergyServer.Entities
{
    public static class Server
    {
        public static string GetSetting(string name)
        {
            return Engine.GetSetting(name);
        }

        public static void LogMessage(string message, LogLevel level)
        {
            Engine.Record(level.ToString(), message);
        }

        /// <summary>
        /// One format per "*.xslt" file in the folder named by the "ReportFormats" setting, in name
        /// order: "html.xslt" gives the extension ".html". The ids count from 1 in that order.
        /// </summary>
        public static List<SimpleReportFormat> GetSimpleReportFormats(EntityID user_id, SimpleReportType type, IDatabase db)
        {
            return FormatFiles().Select((f, i) => new SimpleReportFormat
            {
                format_id = new EntityID(i + 1, 1),
                name = Path.GetFileNameWithoutExtension(f).ToUpperInvariant(),
                extension = "." + Path.GetFileNameWithoutExtension(f),
                is_system = true
            }).ToList();
        }

        public static string GetSimpleReportXSLT(EntityID format_id, IDatabase db)
        {
            List<string> files = FormatFiles();
            int i = (int)format_id.ID - 1;
            return i >= 0 && i < files.Count ? File.ReadAllText(files[i]) : null;
        }

        static List<string> FormatFiles()
        {
            string dir = Engine.GetSetting("ReportFormats");
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
                return new List<string>();
            return Directory.GetFiles(dir, "*.xslt").OrderBy(f => f, StringComparer.Ordinal).ToList();
        }
    }
}
