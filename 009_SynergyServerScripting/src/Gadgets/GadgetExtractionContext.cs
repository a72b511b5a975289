namespace SynergyServerScripting.Gadgets
{
    /// <summary>
    /// Gadget Extraction Contexts used for ExecuteProcedure
    /// </summary>
    public enum GadgetExtractionContext
    {
        /// <summary>
        /// Tells ExecuteProcedure which of its two callers it serves.
        /// </summary>
        ThickClient,
        Web
    }
}
