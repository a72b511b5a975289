namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Identifies the compression strategy to use while compressing data.
	/// </summary>
	/// <remarks>
	/// The different compression strategies are intended to be applied depending on the character of the data being compressed. <c>Default</c> strategy is general-purpose.  <c>Filtered</c> strategy is intended for data that is somewhat random with small runs.  <c>HuffmanOnly</c> strategy is for data with no runs or matches.
	/// </remarks>
	internal enum CompressionStrategy
	{
		/// <summary>
		/// The default compression strategy.
		/// </summary>
        DEFAULT,

		/// <summary>
		/// The filtered compression strategy.
		/// </summary>
        FILTERED,
        
		/// <summary>
		/// The Huffman-only compression strategy.
		/// </summary>
        HUFFMAN_ONLY
	}
}
