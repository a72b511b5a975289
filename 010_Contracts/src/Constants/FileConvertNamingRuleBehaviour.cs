namespace Contracts.Constants
{
    /// <summary>
	/// The behaviour to be associated with the processing of the File Convert Naming Rules.
	/// </summary>
	public enum FileConvertNamingRuleBehaviour
    {
        /// <summary>
        /// Normal applies the naming rules as configured.
        /// </summary>
        Normal,

        IgnoreNamingRules,

        /// <summary>
        /// Keeps the file's current counter and timestamp instead of generating new ones.
        /// </summary>
        KeepExistingCounterAndTimestamp
    };
}
