/*
 * Contract for turning form definition and result JSON into a results dictionary or a
 * UnifiedFormModel, and for building system variables for an entity, user and entity type.
 */
using Contracts.Data;
using Contracts.Data.WebForms;
using Contracts.Databases;
using Contracts.Responses;
using System.Collections.Generic;

namespace Contracts.ServiceContracts.WebForms
{
    public interface IWebFormsResultConversionService
    {
        DataOperationResponse<Dictionary<string, object>> GetResults(string form_definition_json, string form_results_json, IDatabase db);
        DataOperationResponse<Dictionary<string, object>> GetSystemVariables(EntityID entity_id, EntityID user_id, EntityType type, IDatabase db);
        /// <summary>
        /// fill_all_questions is optional and defaults to false.
        /// </summary>
        DataOperationResponse<UnifiedFormModel> CreateUnifiedFormModel(string definition_json, string result_json, IDatabase db, bool fill_all_questions = false);
    }
}
