using System;
using System.Text;
using System.Text.RegularExpressions;

namespace GemBox.Spreadsheet
{
    /// <summary>
    /// Text format that substitutes the value's string for each placeholder in the format.
    /// </summary>
    internal sealed class TextPlaceholderFormatter : ValueFormatter2
    {
        internal static ValueFormatter2 Instance = new TextPlaceholderFormatter(StringTable.GetLabel(-535718328));
        private readonly int[] placeholderIndices;
        private readonly string template;
        /// <summary>
        /// Initializes a new instance of the <see cref="TextPlaceholderFormatter"/> class.
        /// </summary>
        /// <param name="format">The format.</param>
        public TextPlaceholderFormatter(string format) : base(format) {
            // ReplaceMatches swaps each matching token for a one-character marker and counts them,
            // so the marker positions can be found afterwards.
            PlaceholderCounter counter = new PlaceholderCounter(0);
            template = NumberSection.ReplaceMatches(format, CharSetMatcher.Tertiary, counter).ToString();
            placeholderIndices = new int[counter.Count()];
            // Scans from the end, so the indices are stored last-first. Replacing from the back
            // keeps earlier indices valid once text of another length is inserted.
            int searchStart = template.Length - 1;
            for (int i = 0; i < placeholderIndices.Length; i++) {
                placeholderIndices[i] = template.LastIndexOf(StringTable.GetLabel(-535591600), searchStart);
                searchStart = placeholderIndices[i] - 1;
            }
        }

        /// <summary>Formats the value of the specified object based on the format of the current instance using the specified string builder.</summary>
        /// <param name="builder">The string builder.</param>
        /// <param name="value">The value to format.</param>
        public override void AppendValue(StringBuilder builder, object value) {
            int start = builder.Length;
            // A null value throws here.
            string text = value.ToString();
            if (value is bool) {
                // Booleans are shown in upper case, for example TRUE or FALSE.
                text = text.ToUpper();
            }

            builder.Append(template);
            for (int i = 0; i < placeholderIndices.Length; i++) {
                // Positions in the template are offset by whatever the builder already held before
                // this call.
                int index = start + placeholderIndices[i];
                builder.Remove(index, 1).Insert(index, text);
            }
        }

        public override void AppendText(StringBuilder builder, object value) {
            // Always formats through the shared Instance rather than this instance's template.
            Instance.AppendValue(builder, value);
        }

        private sealed class PlaceholderCounter : NumberSection.MatchEvaluatorBase
        {
            private int count;

            /// <summary>
            /// Initializes a new instance of the <see cref="PlaceholderCounter"/> class.
            /// </summary>
            /// <param name="count">The count.</param>
            public PlaceholderCounter(int count) {
                this.count = count;
            }

            /// <summary>
            /// Returns the number of replaced placeholders.
            /// </summary>
            /// <returns>The count.</returns>
            public int Count() {
                return count;
            }

            /// <summary>
            /// Evaluates the match and returns its replacement value.
            /// </summary>
            /// <param name="match">The match.</param>
            /// <param name="matchValue">The match value.</param>
            /// <param name="matcher">The character set matcher.</param>
            /// <param name="builder">The string builder.</param>
            /// <returns>Replacement value.</returns>
            public string Evaluate(Match match, string matchValue, CharSetMatcher matcher, StringBuilder builder) {
                // Only the exact token is counted. Returning null leaves other matches to
                // ReplaceMatches.
                if (matchValue.Equals(StringTable.GetLabel(-535718328))) {
                    count++;
                    return StringTable.GetLabel(-535591600);
                }
                return null;
            }
        }
    }
}
