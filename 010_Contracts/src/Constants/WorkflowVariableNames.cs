/*
 * Defines shared string keys as compile-time constants, so every caller uses one spelling per
 * name.
 */
namespace Contracts.Constants;

public static class WorkflowVariableNames
{
    public const string JOB = "Job";
    public const string USER = "User";
    public const string FORM_DEFINITION = "FormDefinition";
    public const string FORM_HISTORY = "FormHistory";
    public const string FORM_RESULTS = "FormResults";
    /// <summary>
    /// Differs from FORM_OUTPUTS only by the trailing "s"; they are separate keys.
    /// </summary>
    public const string FORM_OUTPUT = "FormOutput";
    public const string FORM_OUTPUTS = "FormOutputs";
}
