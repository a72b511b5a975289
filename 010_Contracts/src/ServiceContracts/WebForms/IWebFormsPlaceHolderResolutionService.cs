/*
 * Contract for working out the values that go into template placeholders when form output is
 * generated. It covers text, files, signatures, matrices, file details, image pickers and tables.
 * Most methods take the set of placeholders plus the form results or variables. Several return or
 * fill dictionaries keyed by string that hold lists of FormValue, so text and file values share
 * one shape.
 */
using Contracts.Data;
using Contracts.Data.WebForms;
using Contracts.Databases;
using Contracts.DocManagement;
using System.Collections.Generic;

namespace Contracts.ServiceContracts.WebForms
{
    public interface IWebFormsPlaceHolderResolutionService
    {
        Dictionary<string, List<FormValue>> GetTextPlaceholderValues(FormOutputGeneratorRequest request, IEnumerable<string> all_placeholders, HashSet<string> subform_templates_placeholders, Dictionary<string, object> variables, FormFilePlaceHolderList file_placeholders, List<ResolvedFileVariables> files_to_upload, EntityID form_fill_id, IDatabase db);
        /// <summary>
        /// string_dict, prefix and file_types_to_embed default to null, and image_only defaults to
        /// true.
        /// </summary>
        FormFilePlaceHolderList GetFilePlaceholderValues(Dictionary<string, object> results, EntityID form_fill_id, FormFilePlaceHolderList string_dict = null, string prefix = null, bool image_only = true, List<string> file_types_to_embed = null);
        /// <summary>
        /// Returns void, so anything it produces goes through the arguments passed in.
        /// </summary>
        void GetSignaturePlaceholderValue(IEnumerable<string> all_placeholders, Dictionary<string, List<FormValue>> file_dict, byte[] signature_bytes, Dictionary<string, object> results);
        /// <summary>
        /// Each string key maps to three nested levels of string lists.
        /// </summary>
        Dictionary<string, List<List<List<string>>>> GetMatrixPlaceholderValues(IEnumerable<string> all_placeholders, Dictionary<string, object> results, IDatabase db);
        Dictionary<string, List<FormValue>> GetFileDetailPlaceholderValues(IEnumerable<string> all_placeholders, List<ResolvedFileVariables> files_to_upload, Dictionary<string, List<FormValue>> files_dictionary, string preview_output_folder_path, List<string> file_types_to_embed=null);
        /// <summary>
        /// Returns void and fills the dictionaries passed in; force_text_output defaults to false.
        /// </summary>
        void GetImagePickerPlaceholderValues(List<string> all_placeholders, Dictionary<string, List<FormValue>> file_dict, Dictionary<string, List<FormValue>> string_dict, Dictionary<string, object> variables, bool force_text_output = false);
        List<DocTable> GetTableForFormCase(string placeholder, ResolvedFormVariables variables, SubstitutionData substitution);
        /// <summary>
        /// A preview output path is held on the service through this setter.
        /// GetFileDetailPlaceholderValues takes its own preview folder path as an argument instead.
        /// </summary>
        void SetPreviewOutputPath(string preview_output_path);
        List<FormElementPlaceholder> InsertFormTags(List<FormElementPlaceholder> placeholders);
    }
}
