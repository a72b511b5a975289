/*
 * Contract for producing web form outputs for a job from resolved variables and a form definition
 * history, and for validating a set of outputs.
 */
using Contracts.Data;
using Contracts.Data.WebForms;
using Contracts.Databases;
using Contracts.Events.Files;
using Contracts.Responses;
using System.Collections.Generic;

namespace Contracts.ServiceContracts.WebForms
{
    public interface IWebFormsOutputService
    {
        /// <summary>
        /// For each ChangeData the result gives a file ID, whether it exists and the folders it is
        /// to go into. Temp file paths come back through the out list.
        /// </summary>
        DataOperationResponse<Dictionary<ChangeData, (EntityID file_id, bool exists, List<EntityID> folders_to_be_added_to)>> CreateWebFormsOutput(
            EntityID job_id, EntityID user_id, List<FormOutput> form_outputs, ResolvedFormVariables variables, 
            FormDefinitionHistory form_definition_history, EntityID form_fill_id, out List<string> temp_files, IDatabase db);
        /// <summary>
        /// Files found come back through an out dictionary keyed by entity ID.
        /// </summary>
        OperationResponse ValidateAllFormOutputs(List<FormOutput> outputs_to_validate, EntityID job_id, out Dictionary<EntityID, string> files_found, Dictionary<string, object> results, IDatabase db);
    }
}
