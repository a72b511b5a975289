/*
 * Contract for naming files by rule. It gets per-file name and attribute rows and generates a file
 * name from a rule's components. It also processes naming rule data into one result response per
 * item.
 */
using System.Collections.Generic;
using Contracts.Data;
using Contracts.Responses;
using Contracts.Data.AttributesAndNamingRules;

namespace SynergyClient.Services
{
    public interface IFileNameAndAttributeService
    {
        DataOperationResponse<List<FileNameAndAttributeInfo>> GetFileRowInfo(IEnumerable<ProcessNamingRulesCombinedData> files, ProcessNamingRulesOptions options);

        /// <summary>
        /// This overload works from chosen attribute values per file ID instead of naming rule data
        /// and options.
        /// </summary>
        DataOperationResponse<List<FileNameAndAttributeInfo>> GetFileRowInfo(Dictionary<EntityID, AttributeValueCollection> files_with_chosen_attribs);

        /// <summary>
        /// The filename passed in includes its extension. The three flags choose whether dynamic
        /// and counter values are kept and whether unresolved parts are left as placeholders.
        /// </summary>
        string GenerateFileNameFromRuleComponents(string original_filename_with_ext, NamingRule selected_rule, bool keep_dynamic_values, bool keep_counter_val, bool placeholders_for_unresolved);

        DataOperationResponse<List<ProcessNamingRulesResultResponse>> ProcessNamingRules(IEnumerable<ProcessNamingRulesCombinedData> process_name_data, ProcessNamingRulesOptions options);
    }
}
