/*
 * Groups several small types used in image and document processing. ItemLoader reads format-tagged
 * items at byte offsets. ElapsedTimeFormatter rewrites a format code into private-use placeholders
 * and later fills them with elapsed hours, minutes and seconds. TileSource validates an image and
 * splits its header into a size and render options. TextValueRecord and EntryCollection2 are
 * serializable records that clone by copying their contents, BorderRenderer outlines a chart
 * layout, and TiffStream ties a stream to the TIFF format.
 */
#pragma warning disable

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

sealed class TiffStream : ChartModel
{
	public TiffStream(System.IO.Stream stream) : base(stream, ImageFormat.Tiff)
	{
	}
}

sealed class BorderRenderer : ElementRendererBase
{
	internal BorderRenderer(ChartContext2 context) : base(context)
	{
	}

	internal override void Render(DrawingContext2 context)
	{
		ChartModel2 model = (ChartModel2)ResolveHost().GetModel();

		// Skips drawing entirely when the layout bounds are empty.
		if (!model.Layout.Bounds.IsEmpty())
		{
			context.DrawRectangle(Brush3.EmptyColor, model.Layout.Bounds, model.Layout.GetStroke());
		}
	}
}

abstract class ItemLoader
{
	public abstract int Load(ushort value);

	/// <summary>
	/// Seeks to the absolute offset, reads a 16-bit format tag and dispatches on it: 1 reads an
	/// Item, 2 reads an Item2, and any other tag throws an ExpressionException that includes the
	/// tag.
	/// </summary>
	public static ItemLoader ReadItem(ByteReader reader, long offset)
	{
		reader.Seek(offset, System.IO.SeekOrigin.Begin);
		ushort format = reader.ReadUInt16();
		ItemLoader item;

		switch (format)
		{
			case 1:
				item = Item.Read(reader);
				break;
			case 2:
				item = Item2.Read(reader);
				break;
			default:
				throw new ExpressionException(StringTable.GetLabel(-535605093) + format.ToString() + StringTable.GetLabel(-535604867));
		}

		return item;
	}

	/// <summary>
	/// Offsets are relative to the base offset; e.g. base 100 with offsets [4, 20] reads items at
	/// 104 and 120.
	/// </summary>
	public static ItemLoader[] ReadItems(ByteReader reader, long offset, ReadOnlySpan<ushort> offsets)
	{
		ItemLoader[] items = new ItemLoader[offsets.Length];

		for (int index = 0; index < items.Length; index++)
		{
			items[index] = ReadItem(reader, offset + offsets[index]);
		}

		return items;
	}
}

sealed class ElapsedTimeFormatter : Formatter2
{
	private double m_elapsedDays;

	static ElapsedTimeFormatter()
	{
	}

	private Formatter m_singleFormat = new Formatter(StringTable.GetLabel(-535580147));
	private Formatter m_doubleFormat = new Formatter(StringTable.GetLabel(-535564980));
	private Formatter m_tenthsFormat = new Formatter(StringTable.GetLabel(-535580147));
	private Formatter m_hundredthsFormat = new Formatter(StringTable.GetLabel(-535564980));

	public ElapsedTimeFormatter()
	{
	}

	public ElapsedTimeFormatter(string format) : base(ConvertFormat(format))
	{
	}

	private static string ConvertFormat(string format)
	{
		string result = format.Replace(StringTable.GetLabel(-535815795), StringTable.GetLabel(-535815751));

		result = Regex.Replace(result, StringTable.GetLabel(-535815766), "\uE010", RegexOptions.IgnoreCase);
		result = Regex.Replace(result, StringTable.GetLabel(-535815770), "\uE011", RegexOptions.IgnoreCase);
		result = Regex.Replace(result, StringTable.GetLabel(-535815725), "\uE012", RegexOptions.IgnoreCase);
		result = Regex.Replace(result, StringTable.GetLabel(-535815729), "\uE013", RegexOptions.IgnoreCase);
		result = Regex.Replace(result, StringTable.GetLabel(-535815684), "\uE014", RegexOptions.IgnoreCase);
		result = Regex.Replace(result, StringTable.GetLabel(-535815704), "\uE015", RegexOptions.IgnoreCase);

		result = result
			.Replace(StringTable.GetLabel(-535815707), StringTable.GetLabel(-535815919))
			.Replace(StringTable.GetLabel(-535815923), StringTable.GetLabel(-535815880))
			.Replace(StringTable.GetLabel(-535815883), StringTable.GetLabel(-535815889))
			.Replace(StringTable.GetLabel(-535720286), "\uE009");

		return Regex.Replace(result, StringTable.GetLabel(-535815844), StringTable.GetLabel(-535815870));
	}

	/// <summary>
	/// Must be called before formatting, because FormatTo takes every elapsed hour, minute and
	/// second value from this field rather than from the DateTime argument.
	/// </summary>
	public void SetElapsedDays(double value)
	{
		m_elapsedDays = value;
	}

	public override string Format(object value, CultureInfo culture)
	{
		return FormatTo((DateTime)value, new StringBuilder(), culture).ToString();
	}

	public StringBuilder FormatTo(DateTime value, StringBuilder builder, CultureInfo culture)
	{
		string text;

		// Only format codes that match this pattern go through DateTime.ToString; all others are
		// used as literal text before placeholder substitution.
		if (Regex.IsMatch(FormatCode, StringTable.GetLabel(-535815813)))
		{
			text = value.ToString(FormatCode, culture);
		}
		else
		{
			text = FormatCode;
		}

		if (text.IndexOf('\uE009') != -1)
		{
			text = text.Replace('\uE009', '"');
		}

		if (text.IndexOf('\uE001') != -1)
		{
			Regex regex = new Regex(StringTable.GetLabel(-535816043), RegexOptions.IgnoreCase);
			Match match = regex.Match(text);

			if (match.Success)
			{
				text = regex.Replace(text, match.Groups[1].Value);
			}
		}

		if (text.IndexOf('\uE010') != -1 || text.IndexOf('\uE011') != -1)
		{
			// The 0.01 offset lets values just under a whole number reach it; e.g. 1.5 days gives
			// Floor(36.01) = 36 hours, and 0.99999999 days still gives 24.
			double hours = Math.Floor(m_elapsedDays * 24d + 0.01);

			text = text.Replace("\uE010", m_singleFormat.Format(hours, culture));
			text = text.Replace("\uE011", m_doubleFormat.Format(hours, culture));
		}

		if (text.IndexOf('\uE012') != -1 || text.IndexOf('\uE013') != -1)
		{
			double minutes = Math.Floor(m_elapsedDays * 24d * 60d + 0.01);

			text = text.Replace("\uE012", m_singleFormat.Format(minutes, culture));
			text = text.Replace("\uE013", m_doubleFormat.Format(minutes, culture));
		}

		if (text.IndexOf('\uE014') != -1 || text.IndexOf('\uE015') != -1)
		{
			// Unlike hours and minutes, seconds are not floored and keep the 0.01 offset; e.g. 0.5
			// days gives 43200.01 before formatting.
			double seconds = m_elapsedDays * 24d * 60d * 60d + 0.01;

			text = text.Replace("\uE014", m_singleFormat.Format(seconds, culture));
			text = text.Replace("\uE015", m_doubleFormat.Format(seconds, culture));
		}

		if (text.IndexOf('\uE016') != -1 || text.IndexOf('\uE017') != -1)
		{
			// Uses only the part of the day after whole days; e.g. 1.00001 days gives about 0.864
			// seconds and a fraction of 0.864, so 8.64 tenths and 86.4 hundredths go to the
			// formatters.
			float secondsOfDay = (float)((m_elapsedDays - Math.Floor(m_elapsedDays)) * 24d * 60d * 60d);
			float fraction = secondsOfDay - (int)secondsOfDay;

			text = text.Replace("\uE016", m_tenthsFormat.Format(fraction * 10f, culture));
			text = text.Replace("\uE017", m_hundredthsFormat.Format(fraction * 100f, culture));
		}

		return new StringBuilder(text);
	}
}

sealed class TileSource : ProtocolBase
{
	private readonly int m_width;
	private readonly int m_height;
	private readonly RenderOptions m_tileInfo;
	private readonly Image m_owner;

	public TileSource(Image image, Header header)
	{
		// Fails fast if the image is null or its brush is null or invalid, before the header is
		// split.
		Guard.NotNull<Image>(image, StringTable.GetLabel(-535608852));
		Guard.NotNull<Brush2>(image.GetBrush(), StringTable.GetLabel(-535572091));
		Guard.IsValid<Brush2>(image.GetBrush(), StringTable.GetLabel(-535572091));

		// Split returns the size and the render options as a pair; width and height come from the
		// size's X and Y.
		var split = HeaderSplitter.Split(header, image);
		Header size = split.Item1;
		RenderOptions options = split.Item2;

		m_owner = image;
		m_width = size.GetX();
		m_height = size.GetY();
		m_tileInfo = options;
	}

	public int GetWidth()
	{
		return m_width;
	}

	public int GetHeight()
	{
		return m_height;
	}

	public RenderOptions GetTileInfo()
	{
		return m_tileInfo;
	}

	public Image GetOwner()
	{
		return m_owner;
	}

	public override Frame2<TPixel> CreateFrame<TPixel>(Configuration configuration, ImageFrame<TPixel> frame, RenderOptions options)
	{
		return new Frame<TPixel>(configuration, this, frame, options);
	}
}

sealed class TextValueRecord : KeyedRecord<TextValueRecord>
{
	private string m_text;

	public TextValueRecord() : base(s_key)
	{
	}

	private static readonly Constraint<ushort>.EqualsConstraint s_key = new Constraint<ushort>.EqualsConstraint(StringTable.GetLabel(-535780343), 25);

	public string GetText()
	{
		return m_text;
	}

	public void SetText(string value)
	{
		m_text = value;
	}

	public static TextValueRecord CreateEmpty()
	{
		TextValueRecord record = new TextValueRecord();
		record.SetKey(s_key.GetValue());
		record.SetText(string.Empty);
		return record;
	}

	public override TextValueRecord Clone()
	{
		TextValueRecord record = new TextValueRecord();
		record.SetKey(GetKey());
		record.SetText(GetText());
		return record;
	}

	protected override void ReadBody(Reader reader)
	{
		// The body is a 32-bit length followed by string data of that length, which becomes the
		// text.
		uint length = reader.ReadUInt32();
		SetText(reader.ReadString(length, null, 1));
	}

	protected override void WriteBody(BinaryStringWriter writer)
	{
		writer.WriteString(GetText(), null, true, false, 1);
	}
}

sealed class EntryCollection2 : ChunkBase<EntryCollection2>
{
	/// <summary>
	/// GetEntries returns this list itself and SetEntries keeps the caller's list, so edits made
	/// through either are shared with the caller.
	/// </summary>
	private List<Item3> m_entries = new List<Item3>();

	public EntryCollection2()
	{
	}

	private static readonly Constraint<ushort>.EqualsConstraint s_terminator = new Constraint<ushort>.EqualsConstraint(StringTable.GetLabel(-535150883), 0);

	public List<Item3> GetEntries()
	{
		return m_entries;
	}

	public void SetEntries(List<Item3> value)
	{
		m_entries = value;
	}

	public static EntryCollection2 Create()
	{
		return new EntryCollection2();
	}

	public override EntryCollection2 Clone()
	{
		EntryCollection2 copy = new EntryCollection2();
		// Clones every entry into a new list, so the copy shares no entries with this collection.
		copy.SetEntries(GetEntries().Select(entry => entry.Clone()).ToList());
		return copy;
	}

	public override void WriteTo(BinaryStringWriter writer)
	{
		foreach (Item3 entry in GetEntries())
		{
			entry.WriteTo(writer);
		}

		// After the entries comes the terminator constraint's value, which marks where the list
		// ends.
		writer.Write(s_terminator.GetValue());
	}
}
