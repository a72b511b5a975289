/*
 * Immutable pivot cache source. The internal constructor stores a source type and a name.
 * SourceType reports the type, and GetSourceName returns the name exactly as given, with no checks
 * on either value.
 */
using System.Diagnostics;

internal sealed class CacheSourceRange : GemBox.Spreadsheet.PivotTables.PivotCacheSource {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly GemBox.Spreadsheet.PivotTables.PivotCacheSourceType sourceType;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string sourceName;

	internal CacheSourceRange(GemBox.Spreadsheet.PivotTables.PivotCacheSourceType
		sourceType, string sourceName)
	{
		this.sourceType = sourceType;
		this.sourceName = sourceName;
	}

	public override GemBox.Spreadsheet.PivotTables.PivotCacheSourceType SourceType
	{
		get
		{
			{
				return sourceType;
			}
		}
	}

	public string GetSourceName()
	{
		return sourceName;
	}
}
