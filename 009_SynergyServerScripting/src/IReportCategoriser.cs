namespace SynergyServerScripting
{
    /// <summary>
    /// This interface must be implemented by a report categoriser that is passed to the constructor
    /// of the QueryReport constructor.
    /// </summary>
    public interface IReportCategoriser
    {
       
        /// <summary>
        /// Gets the report category of the given report.
        /// </summary>
        string Category { get; }

    }
}
