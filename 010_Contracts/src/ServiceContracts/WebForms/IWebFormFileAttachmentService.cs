/*
 * Contract for files attached to web form answers. It decides which extensions and types are
 * embeddable and resolves which files a form output request must upload. It fills placeholder
 * values with previews, links or file names in a shared placeholder dictionary. It also works out
 * upload paths and file names.
 */
using System.Collections.Generic;
using Contracts.Data;
using Contracts.Data.WebForms;
using Contracts.Databases;
using Contracts.Responses;

// ReSharper disable once CheckNamespace
namespace Contracts.ServiceContracts.WebForms
{
    public interface IWebFormFileAttachmentService
    {
        /// <summary>
        /// Returns a bool and takes the resolved upload list and the placeholders alongside the
        /// form values.
        /// </summary>
        bool IsAnyFileExtensionToBeEmbedded(List<FormValue> files,
            List<ResolvedFileVariables> files_to_upload_to_synergy, List<string> all_placeholders);

        bool IsExtensionInSettings(string file);
        bool IsFileTypeEmbeddable(string file_type);

        /// <summary>
        /// Returns an OperationResponse and gives the resolved files through the out
        /// files_to_upload list. It also takes the MIME type prefixes that count as embeddable for
        /// the output type.
        /// </summary>
        OperationResponse GetFilesToUploadToSynergy(FormOutputGeneratorRequest request, List<string> all_placeholders,
            Dictionary<string, List<FormValue>> file_placeholders, IDatabase db, out List<ResolvedFileVariables> files_to_upload,
            List<string> embeddable_mime_type_prefixes_for_output_type);

        /// <summary>
        /// Returns void; it takes the same string_dict placeholder map as the link and filename
        /// calls that follow.
        /// </summary>
        void GetPreviewValueForPlaceHolder(string preview_output_folder_path,
            ResolvedFileVariables file_to_upload, Dictionary<string, List<FormValue>> string_dict, string question_name);

        /// <summary>
        /// Differs from the filenames call by the is_embeddable flag.
        /// </summary>
        void GetLinkValueForPlaceHolders(IEnumerable<string> all_placeholders, string question_name,
            ResolvedFileVariables file_to_upload, Dictionary<string, List<FormValue>> string_dict, bool is_embeddable);

        void GetFilenamesValueForPlaceHolders(IEnumerable<string> all_placeholders, string question_name,
            ResolvedFileVariables file_to_upload, Dictionary<string, List<FormValue>> string_dict);

        /// <summary>
        /// Returns a bool and gives the path through out upload_path.
        /// </summary>
        bool ExtractUploadPathFromContent(EntityID form_fill_id, string content, string file_name, out string upload_path);

        /// <summary>
        /// Works on one file placeholder from name, type and data for a form fill, with the upload
        /// list and placeholder map.
        /// </summary>
        void GetLinkValueForFilePlaceholder(string name, string type, string data, string place_holder_for_file,
            EntityID form_fill_id, List<ResolvedFileVariables> files_to_upload,
			Dictionary<string, List<FormValue>> string_dict);
        string EvaluateUploadFileName(string full_path, string upload_dir);
        
    }
}
