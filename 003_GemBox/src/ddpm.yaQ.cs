/*
 * Returns the nearest PrintPart, starting at the element itself and walking up its parent chain,
 * or null if the chain ends first.
 */
using System.Runtime.CompilerServices;

internal static class ElementExtensions
{
	public static PrintPart FindAncestor(this StyleBase2 worksheet)
	{
		StyleBase2 stream = worksheet;
		while (!(stream is PrintPart) && stream != null)
			stream = stream.bdic()?.bznp();
		return stream as PrintPart;
	}
}
