/*
 * Contract for form definition and result JSON. It converts between JSON and dictionaries and
 * resolves result values, element names, elements and placeholders. It also reads and rewrites the
 * list attribute IDs inside a definition.
 */
using Contracts.Data.WebForms;
using Contracts.Databases;
using Contracts.Responses;
using System.Collections.Generic;

namespace Contracts.ServiceContracts.WebForms
{
    public interface IWebFormsJSONParserService
    {
        System.TimeZoneInfo Timezone { get; set; }
        DataOperationResponse<Dictionary<string, object>> Deserialize(string json);
        TextOperationResponse Serialize(Dictionary<string, object> dictionary);
        OperationResponseList ResolveResultValues(string form_definition_json, Dictionary<string, object> result_values, IDatabase db);
        Dictionary<string, string> ResolveNonComplexElementNames(string form_definition_json);
        List<FormElement> ResolveFormElements(string form_definition_json);
        DataOperationResponse<List<FormElementPlaceholder>> ResolveFormElementPlaceholders(string form_definition_json);
        /// <summary>
        /// The dictionary maps old attribute IDs to new ones as long values, and the rewritten JSON
        /// comes back in the response.
        /// </summary>
        DataOperationResponse<string> UpdateListAttributesInJSON(string definition_json, Dictionary<long, long> old_and_new_attribute_ids);
        /// <summary>
        /// Returns the IDs as a set, so each list attribute appears once.
        /// </summary>
        DataOperationResponse<System.Collections.Generic.HashSet<Contracts.Data.EntityID>> GetListAttributesInJSON(string definition_json);
    }
}
