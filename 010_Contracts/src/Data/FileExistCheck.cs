namespace Contracts.Data
{
    /// <summary>
    /// determines how to check if a file exists in the project
    /// </summary>
    public enum FileExistCheck
	{
        /// <summary>
        /// dont check
        /// </summary>
        DoNotCheck,
        /// <summary>
        /// check and prompt the operator (for a decision)
        /// </summary>
        CheckAndPromptIfExists,
        /// <summary>
        /// check and mark if exists
        /// </summary>
        CheckAndDoNotPromptIfExists
	}
}
