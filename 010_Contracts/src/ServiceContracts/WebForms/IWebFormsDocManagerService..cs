/*
 * Contract for office document work: filling placeholders in a base document for a job, appending
 * rows of fields to a document, and creating OfficeDoc objects.
 */
using Contracts.Data;
using Contracts.Data.WebForms;
using Contracts.Databases;
using Contracts.Responses;
using System.Collections.Generic;

namespace Contracts.ServiceContracts.WebForms
{
    public interface IWebFormsDocManagerService
    {
        /// <summary>
        /// The maximum image width and height are passed as strings rather than numbers.
        /// </summary>
        OperationResponse SubstitutePlaceholders(FormOutputGeneratorRequest request, OfficeDoc base_document, EntityID job_id, bool shrink_images, IDatabase db, List<ResolvedFileVariables> files_to_upload, List<OfficeDoc> template_officedocs, string max_image_width, string max_image_height);
        OperationResponse AppendLinesToDocument(string base_document, IList<IList<string>> field_collection);
        /// <summary>
        /// originating_placeholder and copy_from default to null, so a doc can be created from a
        /// location alone.
        /// </summary>
        DataOperationResponse<OfficeDoc> CreateOfficeDoc(string location, string originating_placeholder = null, OfficeDoc copy_from = null);
    }
}
