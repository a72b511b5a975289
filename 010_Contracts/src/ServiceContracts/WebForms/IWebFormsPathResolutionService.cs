/*
 * Contract for turning path strings into entities for a job. It resolves template and output paths
 * and substitutes input variables into paths. It also validates paths and fetches a file while
 * creating its parent folders.
 */
using Contracts.Responses;
using System.Collections.Generic;
using Contracts.Databases;
using Contracts.Data;

namespace Contracts.ServiceContracts.WebForms
{
    public interface IWebFormsPathResolutionService
    {
        EntityIDResponse ResolveTemplatePath(string path, string extension, EntityID job_id, bool is_subform, IDatabase db);
        /// <summary>
        /// The resolved entity's ID and type come back through out parameters.
        /// </summary>
        OperationResponse ResolveOutputPath(string path, EntityID job_id, Dictionary<string, object> inputs, out EntityID entity_id, out EntityType entity_type, IDatabase db);
        TextOperationResponse SubstituteVariables(string path, Dictionary<string, object> inputs, IDatabase db);
        ConnectToURIResponse GetFileAndCreateParentFolders(string path, EntityID job_id, Dictionary<string, object> inputs, EntityID user_id, IDatabase db);
        ConnectToURIResponse ValidatePath(string path, EntityID job_id, Dictionary<string, object> inputs, IDatabase db);
        /// <summary>
        /// Takes the path and the file name separately and returns one string.
        /// </summary>
        string SanitisePath(string path, string filename);
    }
}
