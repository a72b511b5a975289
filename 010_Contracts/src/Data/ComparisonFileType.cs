namespace Contracts.Data
{
    /// <summary>
    /// The document types that can be compared.
    /// </summary>
    public enum ComparisonFileType
    {
        /// <summary>
        /// Default, the value of an unset field.
        /// </summary>
        None = 0,
        /// <summary>
        /// Values are explicit, so stored numbers keep their meaning.
        /// </summary>
        Excel = 1,
        Word = 2,
        CAD = 3,
        Image = 4,
        PDF = 5,
    }
}
