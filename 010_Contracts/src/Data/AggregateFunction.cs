namespace Contracts.Data
{
    /// <summary>
    /// Aggregate functions available in the search forms
    /// </summary>
    public enum AggregateFunction
    {
        /// <summary>
        /// Stored by position, so insert new members only at the end.
        /// </summary>
        Count,
        Average,
    }
}
