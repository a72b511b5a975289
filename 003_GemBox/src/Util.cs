/*
 * TextFormat2 bundles a content mode, a spacing mode, a newline string, an encoding and an
 * optional extra value. It has two shared presets that differ only in spacing. FormatConstants
 * holds fixed channel layouts and pairs of names read from the string table.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class TextFormat2
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PackageRelationship DefaultEncoding = new PackageRelationship(StringTable.GetLabel(-535786576));

	/// <summary>
	/// Default and Compact return these same instances, so setter calls on them are seen by every
	/// caller.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly TextFormat2 defaultFormat = new TextFormat2(ContentMode.Content, SpacingMode.Space, Environment.NewLine, DefaultEncoding, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly TextFormat2 compactFormat = new TextFormat2(ContentMode.Content, SpacingMode.None, Environment.NewLine, DefaultEncoding, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string newLine;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PackageRelationship encoding;

	private ContentMode mode;
	private SpacingMode spacing;
	private QuadPoints? extra;

	/// <summary>
	/// Mode, spacing and extra go through their setters, but newline and encoding are assigned
	/// directly, skipping the null checks in SetNewLine and SetEncoding.
	/// </summary>
	private TextFormat2(ContentMode mode, SpacingMode spacing, string newLine, PackageRelationship encoding, QuadPoints? extra)
	{
		SetMode(mode);
		SetSpacing(spacing);
		this.newLine = newLine;
		this.encoding = encoding;
		SetExtra(extra);
	}

	/// <summary>
	/// The public constructor uses Reading mode with no spacing, unlike both presets, which use
	/// Content mode.
	/// </summary>
	public TextFormat2() : this(ContentMode.Reading, SpacingMode.None, Environment.NewLine, DefaultEncoding, null)
	{
	}

	public static TextFormat2 Default()
	{
		return defaultFormat;
	}

	internal static TextFormat2 Compact()
	{
		return compactFormat;
	}

	public ContentMode GetMode()
	{
		return mode;
	}

	public void SetMode(ContentMode value)
	{
		mode = value;
	}

	public SpacingMode GetSpacing()
	{
		return spacing;
	}

	public void SetSpacing(SpacingMode value)
	{
		spacing = value;
	}

	public string GetNewLine()
	{
		return newLine;
	}

	public void SetNewLine(string value)
	{
		// Only newline and encoding reject null; the other setters accept any value.
		newLine = value ?? throw new ArgumentNullException(StringTable.GetLabel(-535442080));
	}

	public PackageRelationship GetEncoding()
	{
		return encoding;
	}

	public void SetEncoding(PackageRelationship value)
	{
		encoding = value ?? throw new ArgumentNullException(StringTable.GetLabel(-535442277));
	}

	public QuadPoints? GetExtra()
	{
		return extra;
	}

	public void SetExtra(QuadPoints? value)
	{
		extra = value;
	}
}

internal static class FormatConstants
{
	public static readonly ChannelLayout Mask1 = new ChannelLayout(1, 0, 0, 0);
	public static readonly ChannelLayout Mask4 = new ChannelLayout(4, 0, 0, 0);
	public static readonly ChannelLayout Mask8 = new ChannelLayout(8, 0, 0, 0);
	public static readonly ChannelLayout MaskRgb8 = new ChannelLayout(8, 8, 8, 0);

	/// <summary>
	/// Built once at type initialization from string-table labels and exposed as
	/// IEnumerable&lt;string&gt;.
	/// </summary>
	public static readonly IEnumerable<string> PrimaryNames = new string[] { StringTable.GetLabel(-535585335), StringTable.GetLabel(-535585286) };
	public static readonly IEnumerable<string> SecondaryNames = new string[] { StringTable.GetLabel(-535585298), StringTable.GetLabel(-535585511) };
}
