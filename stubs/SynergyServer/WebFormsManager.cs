// Stand-in of the server's web-form manager: a pipeline test run writes its result JSON for a known form definition.
using System;
using System.IO;
using System.Linq;
using Contracts.Data;
using Contracts.Databases;
using Contracts.Responses;

namespace SynergyServer
{
    public static class WebFormsManager
    {
        /// <summary>
        /// The form definitions this stand-in knows are the ids listed in the "WebFormDefinitions"
        /// setting (comma separated). A test of any other id fails and writes nothing.
        /// </summary>
        public static OperationResponse TestPipeline(EntityID user_id, EntityID definition_id, EntityID job_id, string result_json_disk_path, IDatabase db)
        {
            string known = Engine.GetSetting("WebFormDefinitions") ?? "";
            if (!known.Split(',').Select(s => s.Trim()).Contains(definition_id.ID.ToString()))
                return OperationResponse.Error("No web form definition " + definition_id.ID);

            File.WriteAllText(result_json_disk_path, string.Format(
                "{{\"definition_id\":{0},\"job_id\":{1},\"user_id\":{2},\"tested_utc\":\"{3:o}\"}}",
                definition_id.ID, job_id.ID, user_id.ID, DateTime.UtcNow));
            Engine.Record("General", "Web form pipeline " + definition_id.ID + " tested on job " + job_id.ID);
            return new OperationResponse();
        }
    }
}
