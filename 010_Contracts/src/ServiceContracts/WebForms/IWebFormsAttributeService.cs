/*
 * Contract for a service that takes a form definition ID and database in Setup and, separately,
 * yields attribute lists for a named file in a folder.
 */
using Contracts.Data;
using Contracts.Data.WebForms;
using Contracts.Databases;
using Contracts.Responses;
using System.Collections.Generic;

namespace Contracts.ServiceContracts.WebForms
{
    public interface IWebFormsAttributeService
    {
        void Setup(EntityID form_definition_id, IDatabase db);
        /// <summary>
        /// Both attribute lists come back through out parameters, and the OperationResponse carries
        /// the outcome.
        /// </summary>
        OperationResponse GetAttributesForForm(Dictionary<string, object> results, Dictionary<string, object> system_variables, EntityID folder_id, string file_name, out List<AttributeInfo> file_attributes, out List<AttributeInfo> file_change_attributes, IDatabase db);
    }
}
