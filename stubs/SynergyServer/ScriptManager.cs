// Stand-in of the server's script manager: keeps the script objects a host has loaded, by Guid.
using System;
using System.Collections.Generic;

namespace SynergyServer
{
    public static class ScriptManager
    {
        static readonly Dictionary<Guid, object> _reports = new Dictionary<Guid, object>();

        public static void AddScriptedReport(Guid guid, object report)
        {
            _reports[guid] = report;
        }

        public static object GetScriptedReport(Guid guid)
        {
            object report;
            return _reports.TryGetValue(guid, out report) ? report : null;
        }
    }
}
