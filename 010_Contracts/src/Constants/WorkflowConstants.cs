/*
 * Holds the names of workflow objects such as actors, entities, users, folders, jobs and form
 * items. FORM_USER and USER share the value "User", so a switch cannot list both.
 */
namespace Contracts.Constants
{
    public static class WorkflowConstants
    {
        public const string ACTOR = "Actor";
        public const string ENTITY = "Entity";
        public const string USER = "User";
        public const string FOLDER = "Folder";
        public const string JOB = "Job";
        public const string FORM_FILL = "FormFill";
        public const string FORM_DEFINITION = "FormDefinition";
        /// <summary>
        /// The value is "FormHistory", not the constant's own name.
        /// </summary>
        public const string FORM_DEFINITION_HISTORY = "FormHistory";
        public const string FORM_RESULTS = "FormResults";
        public const string FORM_OUTPUT = "FormOutput";
        public const string FORM_OUTPUTS = "FormOutputs";
        public const string FORM_USER = "User";
        public const string FORM_CONTACT = "Contact";
        public const string FORM_TASK = "Task";
    }
}
