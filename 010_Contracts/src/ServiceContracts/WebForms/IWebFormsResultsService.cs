/*
 * Declares a contract with one operation that takes four strings (two JSON paths, an input
 * template and an output file) plus folder and user EntityIDs, and returns an OperationResponse.
 */
using System;
using Contracts.Data;
using Contracts.Requests;
using Contracts.Requests.WebForms;
using Contracts.Responses;

namespace Contracts.ServiceContracts.WebForms
{
    public interface IWebFormsResultsService
    {
        OperationResponse Convert(string form_definition_json_path, 
                                  string form_results_json_path, 
                                  string input_template, 
                                  string output_file,
                                  EntityID folder_id,
                                  EntityID user_id);
    }
}
