/*
 * Parses text into an EntryMap keyed by each entry's first character, and converts a source node
 * into elements marked primary or secondary, with bounds built from the geometry's offset.
 */
using System;
using System.Diagnostics;

internal sealed partial class LineListConverter : System.ComponentModel.TypeConverter
{
	public static EntryMap ParseLines(string a)
	{
		if (a == null)
		{
			throw new ArgumentNullException(StringTable.GetString(2021168260));
		}
		var b = new EntryMap();
		try
		{
			foreach (string e in SplitEntries(a.TrimEnd()))
			{
				// An empty entry makes e[0] throw; the catch below logs the input and returns only
				// the entries added before it.
				AddEntry(e[0], b, new TextLine(e.Trim()));
			}
		}
		catch (Exception g)
		{
			Trace.TraceError(StringTable.GetString(2021168281), a, g.Message);
		}
		return b;
	}
}

internal sealed class ElementConverter : ConverterBase<SourceNode, ElementWriter, RenderState>
{
	public override ElementCollection CreateElement()
	{
		var a = new ElementCollection();
		a.Add(GetSource().IsPrimary() ? ElementKind.Primary : ElementKind.Secondary);
		return a;
	}

	public override void Convert(IGeometry a, RenderState b)
	{
		var c = new ElementWriter(GetSource());
		c.GetElements().Add(GetSource().IsPrimary() ? ElementKind.Primary : ElementKind.Secondary);
		c.GetElements().Add(new BoundsRect(a.GetOffset(), a.GetOffset(), 0d, 0d));
		Emit(c);
	}

	public override void Reset()
	{
	}
}
