/*
 * Carries one glyph request to event handlers. The typeface and save options are fixed at
 * construction, and Assign then loads the glyph, the style simulation flags, the read-only flag,
 * the code point and the font, and clears both set flags. After handlers run, HasCodePointSet and
 * HasFontSet tell whether a handler replaced those values. The font query methods all read the
 * glyph's font descriptor, so they need a glyph from Assign first.
 */
using GemBox.Spreadsheet;
using System;

internal sealed class GlyphEventArgs : EventArgs
{
	#region Fields

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int codePoint;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private PackageRelationship font;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private FontStyleSimulation simulation;
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly GdiFont typeface;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly SaveOptions2 paint;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private CellReference2 glyph;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool isReadOnly;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool hasFontSet;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool hasCodePointSet;
	#endregion

	/// <summary>
	/// Glyph and font start as null and stay so until Assign runs, and the code point starts at
	/// zero.
	/// </summary>
	internal GlyphEventArgs(GdiFont font, SaveOptions2 applicableObject)
	{
		this.typeface = font;
		this.paint = applicableObject;
		this.SetGlyph(null);
		this.font = null;
	}

	public GdiFont GetTypeface()
	{
		return this.typeface;
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public SaveOptions2 Paint => this.paint;

	public CellReference2 GetGlyph() => this.glyph;

	private void SetGlyph(CellReference2 value) => this.glyph = value;

	/// <summary>
	/// The simulation value is a flag set, and bold and italic are tested on their own bits, so
	/// both can be true at once.
	/// </summary>
	public bool IsSyntheticBold() => (this.simulation & FontStyleSimulation.BoldSimulation) != 0;

	public bool IsSyntheticItalic() => (this.simulation & FontStyleSimulation.ItalicSimulation) != 0;

	/// <summary>
	/// Without a font descriptor, the family name comes from the glyph's default family instead.
	/// </summary>
	public string GetFamilyName()
	{
		return this.GetGlyph().GetFontDescriptor()?.GetFamily().GetName().ToString() ?? this.GetGlyph().GetDefaultFamily().GetName().ToString();
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public string FamilyName => this.GetGlyph().GetFontDescriptor()?.FamilyName ?? null;

	public FontStyleKind? GetFontStyle()
	{
		// Yields Italic only when the descriptor carries every Italic flag bit; otherwise,
		// including when there is no descriptor, it yields null rather than a normal style.
		return (this.GetGlyph().GetFontDescriptor() is FontDescriptor descriptor && FlagsExtensions.HasAllFlags(descriptor.GetFlags(), FontFlags.Italic)) ? FontStyleKind.Italic : (FontStyleKind?)null;
	}

	public FontWeightKind? GetFontWeight()
	{
		return this.GetGlyph().GetFontDescriptor()?.GetWeight();
	}

	public FontStretchKind? GetFontStretch()
	{
		return this.GetGlyph().GetFontDescriptor()?.GetStretch();
	}

	public bool IsReadOnly() => this.isReadOnly;

	private void SetReadOnly(bool value) => this.isReadOnly = value;

	public int GetCodePoint() => this.codePoint;

	/// <summary>
	/// Accepts only 0 through 0x10FFFF, the Unicode code point range. Once a handler has called
	/// SetFont, the new code point must also be one that font contains, so setting the font first
	/// narrows which code points can be set later.
	/// </summary>
	public void SetCodePoint(int value)
	{
		if (value < 0 || value > 0x10FFFF)
		{
			throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535445023), value, FormatHelper.FormatRange(0, 0x10FFFF));
		}

		if (this.HasFontSet() && !this.font.ContainsCodePoint(value))
		{
			throw new ArgumentException(StringTable.GetLabel(-535445220), StringTable.GetLabel(-535445184));
		}

		this.codePoint = value;
		this.SetHasCodePointSet(true);
	}

	public PackageRelationship GetFont() => this.font;

	/// <summary>
	/// Rejects null, rejects a font with a device font name whenever Paint is not SaveSettings, and
	/// rejects a font that lacks the current code point. A negative code point, which only Assign
	/// can store, skips that last check.
	/// </summary>
	public void SetFont(PackageRelationship value)
	{
		ArgumentGuard.ThrowIfNull(value, StringTable.GetLabel(-535592758));

		if (value.DeviceFontName != null && this.IsDeviceFontFree())
		{
			throw new ArgumentException(StringTable.GetLabel(-535445125), StringTable.GetLabel(-535445334));
		}

		if (this.GetCodePoint() >= 0 && !value.ContainsCodePoint(this.GetCodePoint()))
		{
			throw new ArgumentException(StringTable.GetLabel(-535445220), StringTable.GetLabel(-535445339));
		}

		this.font = value;
		this.SetHasFontSet(true);
	}

	internal bool HasFontSet() => this.hasFontSet;

	private void SetHasFontSet(bool value) => this.hasFontSet = value;

	internal bool HasCodePointSet() => this.hasCodePointSet;

	private void SetHasCodePointSet(bool value) => this.hasCodePointSet = value;


	/// <summary>
	/// Writes the code point and font directly, bypassing the setter checks, and resets both set
	/// flags so that only later setter calls can make them true.
	/// </summary>
	internal void Assign(CellReference2 kind, FontStyleSimulation indexBasedAdvanceModifiers, bool compensatePoorRenderingEngines, int fallbackCharacter, PackageRelationship fallbackFont)
	{
		this.SetGlyph(kind);
		this.simulation = indexBasedAdvanceModifiers;
		this.SetReadOnly(compensatePoorRenderingEngines);
		this.codePoint = fallbackCharacter;
		this.font = fallbackFont;
		this.SetHasFontSet(false);
		this.SetHasCodePointSet(false);
	}

	/// <summary>
	/// True for any Paint that is not a SaveSettings instance, null included.
	/// </summary>
	internal bool IsDeviceFontFree()
	{
		return !(this.Paint is SaveSettings);
	}
}
