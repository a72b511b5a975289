using Contracts.Data;
using Contracts.DocManagement;
using Contracts.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// This is the data structure used to store information about naming rules
    /// </summary>
    [DataContract]
    public class ProcessNamingRulesCombinedData
    {
        /// <summary>
        /// The File this applies to (anything used here and in callbacks must all be part of 1 check-out that the client does).
        /// </summary>
        [DataMember]
        public EntityID FileID { get; private set; }

        /// <summary>
        /// The containing folder id (if this is 0 then ignore it, we will work it out).
        /// </summary>
        [DataMember]
        public EntityID FolderID { get; set; }

        /// <summary>
        /// The original/unprocessed file name.
        /// </summary>
        [DataMember]
        public string OriginalName { get; set; }

        /// <summary>
        /// The file name without the extension.
        /// </summary>
        [DataMember]
        public string NameNoExt { get; set; }

        /// <summary>
        /// The file extension.
        /// </summary>
        [DataMember]
        public string Ext { get; set; }

        /// <summary>
        /// The values for each naming rule (applying inline). Use 0 for folder path/name and file name.
        /// </summary>
        [DataMember]
        public Dictionary<EntityID, List<NamingRuleComponent>> NamingRuleValues { get; set; }

        /// <summary>
        /// The chosen attribute values, these will either be populated when processing the file naming rules or directly by the client.
        /// </summary>
        [DataMember]
        public AttributeValueCollection ChosenAttributeValues { get; set; }

        /// <summary>
        /// The result file name after naming rules have been applied.
        /// </summary>
        [DataMember]
        public string UsableName { get; set; }

        /// <summary>
        /// If true then the rule and all its components will be applied to a multi-selection.
        /// </summary>
        [DataMember]
        public bool ApplyToAll { get; set; }

        /// <summary>
        /// The ID of the naming rule we want to apply (only if <see cref="ApplyToAll"/> is set).
        /// </summary>
        [DataMember]
        public EntityID SelectedRuleID { get; set; }

        /// <summary>
        /// The reference id this file has been added to the data set with
        /// </summary>
        [DataMember]
        public EntityID ReferenceId { get; set; }

        /// <summary>
        /// Takes every value as given; no check that NameNoExt and Ext match OriginalName.
        /// </summary>
        public ProcessNamingRulesCombinedData(
            EntityID file_id,
            EntityID folder_id,
            string original_name,
            string name_no_ext,
            string ext,
            Dictionary<EntityID, List<NamingRuleComponent>> naming_rule_values,
            AttributeValueCollection chosen_attrib_values,
            string usable_name,
            bool apply_to_all = false,
            EntityID selected_rule_id = null)
        {
            FileID = file_id;
            FolderID = folder_id;
            OriginalName = original_name;
            NameNoExt = name_no_ext;
            Ext = ext;
            NamingRuleValues = naming_rule_values;
            ChosenAttributeValues = chosen_attrib_values;
            UsableName = usable_name;
            ApplyToAll = apply_to_all;
            SelectedRuleID = selected_rule_id;
        }

        /// <summary>
        /// Derives the parts from the name, for example "plan.dwg" gives NameNoExt "plan" and Ext
        /// ".dwg"; UsableName starts as the unprocessed name.
        /// </summary>
        public ProcessNamingRulesCombinedData(
            EntityID file_id,
            EntityID folder_id,
            string original_name,
            bool apply_to_all = false, 
            EntityID selected_rule_id = null)
        {
            FileID = file_id;
            FolderID = folder_id;
            OriginalName = original_name;
            NameNoExt = Path.GetFileNameWithoutExtension(original_name);
            Ext = Path.GetExtension(original_name);
            // Collections start empty rather than null so callers can add to them directly.
            NamingRuleValues = new Dictionary<EntityID, List<NamingRuleComponent>>();
            ChosenAttributeValues = new AttributeValueCollection();
            UsableName = original_name;
            ApplyToAll = apply_to_all;
            SelectedRuleID = selected_rule_id;
        }

        /// <summary>
        /// Required for Json deserialisation
        /// </summary>
        public ProcessNamingRulesCombinedData()
        {
        }
    }
}
