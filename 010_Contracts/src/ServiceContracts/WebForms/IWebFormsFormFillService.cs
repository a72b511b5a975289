/*
 * Contract for creating form fills from a form definition history and an entity, and for fetching
 * the attribute values used to prefill them.
 */
using Contracts.Data;
using Contracts.Data.WebForms;
using Contracts.Databases;
using System.Collections.Generic;

namespace Contracts.ServiceContracts.WebForms
{
    public interface IWebFormsFormFillService
    {
        FormFill CreateFormFill(FormDefinitionHistory form_definition_history, EntityType type, EntityID entity_id, IDatabase db);
        /// <summary>
        /// Each string key maps to a named tuple of attribute type and attribute value.
        /// </summary>
        Dictionary<string, (AttributeType attribute_type, AttributeValue attribute_value)> GetAttributesToPrefillFormFillWith(FormDefinitionHistory history, EntityType type, EntityID entity_id, IDatabase db);
    }
}
