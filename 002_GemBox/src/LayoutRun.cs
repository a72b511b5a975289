/*
 * Describes one laid-out run: a span of the document text given by start and length, its kind, its
 * position and an index into the source's entries. Glyph runs and embedded objects are fetched
 * from the source by that index. GetRenderSource takes the run's direction from whichever of them
 * the kind names. ToString returns the spanned text, which DebuggerDisplay combines with the
 * position, direction and font details.
 */
using System.Diagnostics;
using System.Globalization;
using System.Numerics;

internal readonly struct LayoutRun
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IResourceProvider source;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int start;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int length;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly RunKind2 kind;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Vector2 position;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int index;

	internal LayoutRun(int start, int length, RunKind2 kind, Vector2 position, int index, IResourceProvider source)
	{
		this.start = start;
		this.length = length;
		this.kind = kind;
		this.position = position;
		this.index = index;
		this.source = source;
	}

	public int GetStart()
	{
		return start;
	}

	public int GetLength()
	{
		return length;
	}

	public RunKind2 GetKind()
	{
		return kind;
	}

	public Vector2 GetPosition()
	{
		return position;
	}

	internal int GetIndex()
	{
		return index;
	}

	public BidiRunCollection GetEmbeddedId()
	{
		return source.GetBidiRuns();
	}

	public GlyphRun4 GetGlyphRun()
	{
		return source.GetSubEntry(GetIndex());
	}

	public BidiRunResolver GetEmbeddedObject()
	{
		return source.GetObjectAt(GetIndex());
	}

	internal BidiDirection GetRenderSource()
	{
		switch (GetKind())
		{
			case RunKind2.Glyphs:
				return GetGlyphRun().Context.GetDirection();
			case RunKind2.EmbeddedObject:
				return GetEmbeddedObject().ResolveDirection(GetEmbeddedId());
			default:
				// Any kind other than glyphs or embedded object uses the document-wide direction
				// from the options.
				return source.GetDocumentStore().GetOptions().GetDirection();
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string DebuggerDisplay
	{
		get
		{
			string text = ToString();
			switch (GetKind())
			{
				case RunKind2.Glyphs:
					{
						GlyphRun4 glyphRun = GetGlyphRun();
						string glyphText = Slice2<char>.AsString(glyphRun.GetText());
						// One format is used when the spanned text matches the glyph run's own
						// text, and another, showing both, when they differ.
						string prefix = text == glyphText
							? string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898200831), text)
							: string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898200429), text, glyphText);
						string details = string.Format(
							CultureInfo.InvariantCulture,
							ResourceStrings.ResolveString(1898200466),
							GetPosition().ToString(ResourceStrings.ResolveString(1898200507), NumberFormatInfo.InvariantInfo),
							glyphRun.Context.GetDirection(),
							glyphRun.Context.GetFontSize(),
							glyphRun.Context.GetFont().GetFace().GetFamilyName());
						return prefix + details;
					}
				case RunKind2.EmbeddedObject:
					return string.Format(
						CultureInfo.InvariantCulture,
						ResourceStrings.ResolveString(1898200495),
						text,
						GetPosition().ToString(ResourceStrings.ResolveString(1898200507), NumberFormatInfo.InvariantInfo),
						GetEmbeddedObject().ResolveDirection(GetEmbeddedId()));
				default:
					return text;
			}
		}
	}

	public override string ToString()
	{
		// Start and length index the document store's full text, so a run that reaches past its
		// end throws ArgumentOutOfRangeException.
		return source.GetDocumentStore().GetText().Substring(GetStart(), GetLength());
	}
}
