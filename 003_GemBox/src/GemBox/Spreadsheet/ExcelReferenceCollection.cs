using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace GemBox.Spreadsheet
{
    using Internal;

    /// <summary>
    /// Represents a collection of items of <see cref="ExcelReference">ExcelReference</see> class.
    /// </summary>
    internal sealed class ExcelReferenceCollection : IEnumerable<ExcelReference>, IEnumerable
    {
        private readonly List<ExcelReference> items = new List<ExcelReference>();

        #region Indexers

        /// <summary>
        /// Gets or sets a reference at a specified index.
        /// </summary>
        /// <value>The reference element.</value>
        /// <param name="index">The zero-based index of the reference to get or set.</param>
        public ExcelReference this[int index]
        {
            get => items[index];
            set => items[index] = value;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the number of references contained in the <see cref="ExcelReferenceCollection">ExcelReferenceCollection</see>.
        /// </summary>
        /// <value>The number of references contained in the <see cref="ExcelReferenceCollection">ExcelReferenceCollection</see>.</value>
        public int Count => items.Count;

        #endregion

        #region Methods

        /// <summary>
        /// Removes the specified reference from the <see cref="ExcelReferenceCollection">ExcelReferenceCollection</see>.
        /// </summary>
        /// <param name="index">The zero-based index of the reference to remove.</param>
        public void RemoveAt(int index) => items.RemoveAt(index);

        #region IEnumerable<ExcelReference>

        /// <inheritdoc/>
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        #endregion
        #endregion

        /// <summary>
        /// Parses the references from a string.
        /// </summary>
        /// <param name="excelFile">The <see cref="ExcelFile">ExcelFile</see> associated with <see cref="ExcelReferenceCollection">ExcelReferenceCollection</see>.</param>
        /// <param name="references">The string with one or more references.</param>
        /// <returns>The <see cref="ExcelReferenceCollection">ExcelReferenceCollection</see> with parsed references.
        /// Each reference is automatically classified by its content and converted to a specific reference-derived object.</returns>
        public static ExcelReferenceCollection Parse(ExcelFile excelFile, string? references) =>
            Parse(excelFile, references, null, null);

        /// <summary>
        /// Parses the references from a string.
        /// </summary>
        /// <param name="excelFile">The <see cref="ExcelFile">ExcelFile</see> associated with <see cref="ExcelReferenceCollection">ExcelReferenceCollection</see>.</param>
        /// <param name="references">The string with one or more references.</param>
        /// <param name="defaultWorksheet">The default worksheet.</param>
        /// <returns>The <see cref="ExcelReferenceCollection">ExcelReferenceCollection</see> with parsed references.
        /// Each reference is automatically classified by its content and converted to a specific reference-derived object.</returns>
        public static ExcelReferenceCollection Parse(
            ExcelFile excelFile, string? references, ExcelWorksheet? defaultWorksheet) =>
            Parse(excelFile, references, defaultWorksheet, null);

        /// <summary>
        /// Parses the references from a string.
        /// </summary>
        /// <param name="excelFile">The <see cref="ExcelFile">ExcelFile</see> associated with <see cref="ExcelReferenceCollection">ExcelReferenceCollection</see>.</param>
        /// <param name="references">The string with one or more references.</param>
        /// <param name="defaultWorksheet">The default worksheet.</param>
        /// <param name="readContext">The reference read context.</param>
        /// <returns>The <see cref="ExcelReferenceCollection">ExcelReferenceCollection</see> with parsed references.
        /// Each reference is automatically classified by its content and converted to a specific reference-derived object.</returns>
        public static ExcelReferenceCollection Parse(
            ExcelFile excelFile, string? references, ExcelWorksheet? defaultWorksheet,
            IExcelReferenceReadContext? readContext)
        {
            var referencesCollection = new ExcelReferenceCollection();

            // Null or empty input gives an empty collection, never null.
            if (!string.IsNullOrEmpty(references))
            {
                // '\0' means no separator has been seen yet, so the first piece is never merged.
                var referenceOperator = '\0';

                foreach (var reference in SplitReferences(references))
                {
                    var wasNotCombined = true;

                    // Item1 is the piece's text and Item2 is the separator that followed it.
                    var currentReference = ExcelReference.Parse(
                        excelFile, reference.Item1, defaultWorksheet, readContext);

                    // Combine implicit intersection operation
                    // with preceding constant or formula reference.
                    if (currentReference.Type == ExcelReferenceType.ConstantOrFormula &&
                        (referenceOperator == ' '))
                    {
                        var prevReference = (referencesCollection.items.Count > 0) ?
                            referencesCollection.items[referencesCollection.items.Count - 1] : null;

                        // Merge only when this piece and the previous item both failed to parse
                        // and a space separated them. For example, "a b" gives one item "a b". "a
                        // b c" also gives one item, because the merged item is again
                        // ConstantOrFormula.
                        if (prevReference is not null && prevReference.Type == ExcelReferenceType.ConstantOrFormula)
                        {
                            // The last item is replaced in place, so the list order is kept.
                            referencesCollection.items[referencesCollection.items.Count - 1] =
                                ExcelReference.FromConstantOrFormula(excelFile,
                                    string.Format(null, "{0} {1}",
                                    ((ConstantOrFormulaReference)prevReference).Value,
                                    ((ConstantOrFormulaReference)currentReference).Value));

                            wasNotCombined = false;
                        }
                    }

                    if (wasNotCombined)
                        referencesCollection.items.Add(currentReference);

                    // The separator after this piece is only used when deciding about the next
                    // piece.
                    referenceOperator = reference.Item2;
                }
            }

            return referencesCollection;
        }
        internal void Add(ExcelReference excelReference) => items.Add(excelReference);
        #region ToString

        /// <summary>
        /// Returns comma-separated string representation of this <see cref="ExcelReferenceCollection">ExcelReferenceCollection</see>.
        /// </summary>
        /// <remarks>The returned string is suitable for use in XLSX and CSV format.</remarks>
        /// <returns>Comma-separated string containing all references from this collection.</returns>
        public override string ToString() => ToString(ExcelReference.defaultWriteContext);
        /// <summary>
        /// Returns comma-separated string representation of this <see cref="ExcelReferenceCollection">ExcelReferenceCollection</see>.
        /// </summary>
        /// <param name="writeContext">The reference write context.</param>
        /// <remarks>The returned string is suitable for use in XLSX and CSV format.</remarks>
        /// <returns>Comma-separated string containing all references from this collection.</returns>
        public string ToString(IExcelReferenceWriteContext writeContext) => ToString(',', writeContext);

        internal string ToString(char separator) =>
            ToString(separator, ExcelReference.defaultWriteContext);

        internal string ToString(char separator, IExcelReferenceWriteContext writeContext)
        {
            var builder = new StringBuilder();

            // Null items are skipped and leave no empty slot between separators.
            foreach (var reference in items)
                if (reference is not null)
                    builder.Append(reference.ToString(writeContext)).Append(separator);

            // Drops the separator appended after the last item.
            if (builder.Length > 0)
                builder.Length--;

            // Returns null, not an empty string, when nothing was written, including when every
            // item is null.
            return builder.Length > 0 ? builder.ToString() : null!;
        }

        #endregion

        /// <summary>
        /// Splits on space, comma or semicolon only outside quotes and brackets. Each piece is
        /// paired with the separator after it, and the last piece with '\0'. Empty pieces are
        /// dropped: "A1,,B2" gives ("A1", ',') and ("B2", '\0').
        /// </summary>
        private static IEnumerable<Tuple<string, char>> SplitReferences(string reference)
        {
            var doubleQuoted = false;
            var singleQuoted = false;

            var refStartIndex = -1;
            var bracketLevel = 0;

            for (var i = 0; i < reference.Length; i++)
            {
                var c = reference[i];

                switch (c)
                {
                    case '"':
                    {
                        // A double quote inside single quotes is literal, and the same holds the
                        // other way round.
                        if (!singleQuoted)
                            doubleQuoted = !doubleQuoted;

                        break;
                    }
                    case '\'':
                    {
                        if (!doubleQuoted)
                            singleQuoted = !singleQuoted;

                        break;
                    }
                    // All three bracket kinds share one counter. Splitting only happens while the
                    // level is exactly zero.
                    case '(':
                    case '[':
                    case '{':
                    {
                        bracketLevel++;
                        break;
                    }
                    case ')':
                    case ']':
                    case '}':
                    {
                        bracketLevel--;
                        break;
                    }
                    case ' ':
                    case ',':
                    case ';':
                    {
                        if (!doubleQuoted && !singleQuoted && (bracketLevel == 0))
                        {
                            // i - 1 - refStartIndex is the length of the text since the previous
                            // separator. Zero means two separators were adjacent.
                            if (i - 1 - refStartIndex > 0)
                                yield return new Tuple<string, char>(
                                    reference.Substring(refStartIndex + 1, i - 1 - refStartIndex), c);

                            refStartIndex = i;
                        }

                        break;
                    }
                }
            }

            if (reference.Length - 1 - refStartIndex > 0)
                yield return new Tuple<string, char>(
                    reference.Substring(refStartIndex + 1, reference.Length - 1 - refStartIndex), '\0');
        }

        #region IEnumerable<ExcelReference>

        /// <summary>
        /// Reads by position and rechecks Count on each step, so changes made through the indexer
        /// during enumeration are seen.
        /// </summary>
        public IEnumerator<ExcelReference> GetEnumerator()
        {
            for (var index = 0; index < Count; index++)
                yield return this[index];
        }

        #endregion
    }
}
