// Stand-in of the server's Task entity: keeps scheduled tasks' log messages in the engine log.
using System;
using Contracts.Data;

namespace SynergyServer.Entities
{
    public static class Task
    {
        public static void LogTaskMessage(Guid task_guid, string message, ServerTaskLogLevel level)
        {
            Engine.Record("Task " + task_guid + " " + level, message);
        }
    }
}
