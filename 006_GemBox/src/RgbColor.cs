/*
 * Turns a packed int into colour text, either by formatting its three low bytes or by using a
 * fixed text.
 */
using System.Diagnostics;
using System.Globalization;

internal struct RgbColor
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly string Text;

	#region Constructors

	public RgbColor(int value)
	{
		// The formatted text takes the low byte first, then the second and third bytes. Any
		// nonzero top byte, including every negative value and 0x01000000, yields the fixed text
		// instead, which GetText later swaps for another.
		Text = value >> 24 == 0
			? string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865215386), value & 0xff, (value & 0xff00) >> 8, (value & 0xff0000) >> 16)
			: ResourceStrings.GetString(-1865215395);
	}

	#endregion

	#region Methods

	public string GetText()
	{
		if (this.Text == ResourceStrings.GetString(-1865215395))
		{
			return ResourceStrings.GetString(-1865167819);
		}
		else
		{
			return this.Text;
		}
	}
	#endregion
}
