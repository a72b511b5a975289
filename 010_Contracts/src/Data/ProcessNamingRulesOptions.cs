using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// This is the options data structure used to store options about how naming rules get processed
    /// </summary>
    [DataContract]
    public class ProcessNamingRulesOptions
    {
        /// <summary>
        /// Whether to check if the resulting file name already exists.
        /// </summary>
        [DataMember]
        public FileExistCheck CheckNameExists { get; set; }

        /// <summary>
        /// Whether to automatically amend the rule to make the name unique or to reprompt the user to choose different values.
        /// </summary>
        [DataMember]
        public bool RepromptUserInput { get; set; }

        /// <summary>
        /// Whether to keep dynamic values or to apply defaults.
        /// </summary>
        [DataMember]
        public bool KeepDynamicValues { get; set; }

        /// <summary>
        /// Whether to prompt user if rule has attribute inputs and automatically assigning a name has failed.
        /// </summary>
        [DataMember]
        public bool MustPromptOnFail { get; set; }

        /// <summary>
        /// Whether to prioritise attribute values over file name pattern.
        /// </summary>
        [DataMember]
        public bool PrioritiseAttribute { get; set; }

        /// <summary>
        /// Context of where the conversion is being performed
        /// </summary>
        [DataMember]
        public NamingRuleContext ConversionContext { get; set; }

        /// <summary>
        /// Attribute values take precedence by default and nothing prompts on failure unless asked.
        /// </summary>
        public ProcessNamingRulesOptions(FileExistCheck check_name_exists, bool reprompt_user_input, bool keep_dynamic_values, bool must_prompt_on_fail = false, bool prioritise_attribute = true, NamingRuleContext context = NamingRuleContext.Default)
        {
            CheckNameExists = check_name_exists;
            RepromptUserInput = reprompt_user_input;
            KeepDynamicValues = keep_dynamic_values;
            MustPromptOnFail = must_prompt_on_fail;
            PrioritiseAttribute = prioritise_attribute;
            ConversionContext = context;
        }

        /// <summary>
        /// Required for Json deserialisation
        /// </summary>
        public ProcessNamingRulesOptions()
        {
        }
    }
}
