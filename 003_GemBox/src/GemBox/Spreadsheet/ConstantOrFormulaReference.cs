/*
 * Stores reference text as a plain string and exposes it as the reference's Value. It belongs to
 * no file and covers no cell range, since both ReferencedFile and ToCellRange return null. Writing
 * in both A1 and R1C1 form is handed back to the write context's WriteConstantOrFormulaReference,
 * so the caller cell plays no part.
 */
using System;

namespace GemBox.Spreadsheet
{
    using Internal;

    /// <summary>
    /// Represents a reference to a constant value or a formula.
    /// </summary>
    /// <remarks>This class is used internally when GemBox.Spreadsheet fails to parse reference.</remarks>
    internal sealed class ConstantOrFormulaReference : ExcelReference
    {
        internal readonly string value;

        internal ConstantOrFormulaReference(ExcelFile excelFile, string value) : base(excelFile)
        {
            this.value = value;
        }

        /// <inheritdoc/>
        public override ExcelReferenceType Type => ExcelReferenceType.ConstantOrFormula;

        /// <inheritdoc/>
        public override object Value => value;

        internal override ExcelFile? ReferencedFile => null;

        public override bool Equals(object? obj) => Equals(obj as ConstantOrFormulaReference);

        /// <summary>
        /// Two instances are equal only when they hold the same ExcelFile instance, compared by
        /// reference, and equal strings. Two null strings count as equal.
        /// </summary>
        private bool Equals(ConstantOrFormulaReference? other) =>
            ReferenceEquals(this, other) ||
            other is not null &&
            ReferenceEquals(excelFile, other.excelFile) &&
            Equals(value, other.value);

        /// <summary>
        /// The hash combines the file's and the text's hashes with 0 for null, so objects that
        /// Equals matches always get the same hash.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(excelFile?.GetHashCode() ?? 0, value?.GetHashCode() ?? 0);

        /// <inheritdoc/>
        public override CellRange? ToCellRange() => null;

        #region IO

        /// <inheritdoc/>
        public override string ToString(IExcelReferenceWriteContext writeContext) => writeContext.WriteConstantOrFormulaReference(this);

        /// <inheritdoc/>
        public override string ToR1C1String(IExcelReferenceWriteContext writeContext, ExcelCell callerCell) => writeContext.WriteConstantOrFormulaReference(this);

        #endregion
    }
}
