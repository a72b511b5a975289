namespace Contracts.Data
{
    /// <summary>
    /// Which tool performed a comparison. Values are explicit so stored numbers keep meaning; None
    /// is the default an unset field holds.
    /// </summary>
    public enum ComparisonToolType
    {
        /// <summary>
        /// Nothing. Default value.
        /// </summary>
        None = 0,
        /// <summary>
        /// Comparison performed using AutoVue.
        /// </summary>
        AutoVue = 1,
        /// <summary>
        /// Comparison performed using Microsoft Excel.
        /// </summary>
        Excel = 2,
        /// <summary>
        /// Comparison performed using Microsoft Word.
        /// </summary>
        Word = 3,
        /// <summary>
        /// Comparison performed using Diff PDF.
        /// </summary>
        DiffPDF = 4,
    }
}
