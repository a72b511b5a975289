/*
 * Maps characters to widths from one contiguous table, with an optional default outside it.
 */
namespace External.Fixed.Content
{
	sealed class CharWidthMap
	{
		readonly char fromChar;
		readonly char toChar;
		readonly double[] widths;
		readonly double? defaultWidth;

		public CharWidthMap(char fromChar, char toChar, double[] widths, double? defaultWidth)
		{
            this.fromChar = fromChar;
            this.toChar = toChar;
            this.widths = widths;
			this.defaultWidth = defaultWidth;
		}

		public double? this[char c]
		{
			// Example: with fromChar 'A', 'C' reads widths[2]. widths needs toChar - fromChar + 1
			// entries, and a null default yields null outside the range.
			get { return (c >= this.fromChar && c <= this.toChar) ? this.widths[c - this.fromChar] : this.defaultWidth; }
		}
	}
}
