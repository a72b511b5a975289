/*
 * Assembles a status line from string-table pieces and the subtitle, and exposes the two
 * LookupKeys values as title and subtitle.
 */
using System.Runtime.CompilerServices;
internal static class Messages2 {

	internal static string BuildStatus() {
		// The arguments are capacity hints for 15 literal characters and 4 formatted values; they
		// do not limit the result.
		DefaultInterpolatedStringHandler defaultInterpolatedStringHandler = new DefaultInterpolatedStringHandler(15, 4);
		defaultInterpolatedStringHandler.AppendLiteral(StringTable.bvwc(-1060954175));
		defaultInterpolatedStringHandler.AppendFormatted(StringTable.bvwc(-1060954158));
		defaultInterpolatedStringHandler.AppendLiteral(StringTable.bvwc(-1060673207));
		defaultInterpolatedStringHandler.AppendFormatted(Messages2.GetSubtitle());
		defaultInterpolatedStringHandler.AppendLiteral(StringTable.bvwc(-1060744618));
		defaultInterpolatedStringHandler.AppendFormatted(StringTable.bvwc(-1060954333));
		defaultInterpolatedStringHandler.AppendFormatted(null);
		defaultInterpolatedStringHandler.AppendLiteral(StringTable.bvwc(-1060702148));
		return defaultInterpolatedStringHandler.ToStringAndClear();
	}

	public static string GetTitle() {
		return LookupKeys.PrimaryKey;
	}

	public static string GetSubtitle() {
		return LookupKeys.SecondaryKey;
	}
}
