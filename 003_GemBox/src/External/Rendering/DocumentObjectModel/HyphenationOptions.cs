namespace External.Rendering.DocumentObjectModel
{
    /// <summary>
    /// Defines hyphenation properties how the <see cref="ParagraphFormatter"/> should break lines.
    /// </summary>
    internal sealed class HyphenationOptions
    {
        /// <summary>
        /// Gets or sets a value whether to use automatic hyphenation.
        /// </summary>
        public bool AutoHyphenation { get; set; }

        /// <summary>
        /// Gets or sets a value whether words in all capitals will be hyphenated.
        /// </summary>
        public bool HyphenateCaps { get; set; }

        /// <summary>
        /// Gets or sets an integer that limits the number of consecutive hyphenated lines.
        /// -1 indicates no limit.
        /// </summary>
        public int ConsecutiveHyphensLimit { get; set; }

        /// <summary>
        /// Gets or sets the width of the hyphenation zone.
        /// </summary>
        public double HyphenationZone { get; set; }
    }
}
