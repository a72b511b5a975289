/*
 * Holds optional character formatting, where a null field means the property is unset. Setters go
 * through SetField, and equality and hashing cover all ten fields, so two formats are equal only
 * when every field matches, set or unset. Bold has no field of its own: it is read from and
 * written to the font weight. The size in twips is computed from the stored size at 20 twips per
 * point.
 */
using System.Diagnostics;
using GemBox.Spreadsheet;

internal sealed class CharacterFormat : EquatableBase<CharacterFormat> {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string fontName;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string fontNameEastAsia;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int? fontWeight;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int? fontFamily;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool? italic;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool? strikethrough;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ThresholdKey? color;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double? fontSize;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private UnderlineStyle? underline;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ScriptPosition? scriptPosition;
	
	public CharacterFormat() {
	}
	
	/// <summary>
	/// Field-by-field copy used by Copy2.
	/// </summary>
	private CharacterFormat(CharacterFormat other) {
		fontName = other.fontName;
		fontNameEastAsia = other.fontNameEastAsia;
		fontWeight = other.fontWeight;
		fontFamily = other.fontFamily;
		italic = other.italic;
		strikethrough = other.strikethrough;
		color = other.color;
		fontSize = other.fontSize;
		underline = other.underline;
		scriptPosition = other.scriptPosition;
	}

	public string GetFontName() {
		return fontName;
	}

	public void SetFontName(string value) {
		this.SetField(ref fontName, value);
	}

	public string GetFontNameEastAsia() {
		return fontNameEastAsia;
	}

	public void SetFontNameEastAsia(string value) {
		this.SetField(ref fontNameEastAsia, value);
	}

	public int? GetFontWeight() {
		return fontWeight;
	}

	public void SetFontWeight(int? value) {
		this.SetField(ref fontWeight, value);
	}
	
	public bool? GetBold() {
		if (fontWeight == null)
			return null;

		// Weights of 550 and above count as bold, so 600 gives true and 500 gives false. An unset
		// weight gives null rather than false.
		return fontWeight >= 550;
	}
	
	public void SetBold(bool? value) {
		// True maps to weight 700 and false to 400, so GetBold returns the value just set. Null
		// clears the weight, which also removes any explicit weight set through SetFontWeight.
		this.SetField(ref fontWeight, value == null ? null : (value.Value ? 700 : 400));
	}

	public bool? GetItalic() {
		return italic;
	}

	public void SetItalic(bool? value) {
		this.SetField(ref italic, value);
	}

	public bool? GetStrikethrough() {
		return strikethrough;
	}

	public void SetStrikethrough(bool? value) {
		this.SetField(ref strikethrough, value);
	}

	public ThresholdKey? GetColor() {
		return color;
	}

	public void SetColor(ThresholdKey? value) {
		this.SetField(ref color, value);
	}

	public double? GetFontSize() {
		return fontSize;
	}

	public void SetFontSize(double? value) {
		this.SetField(ref fontSize, value);
	}

	public UnderlineStyle? GetUnderline() {
		return underline;
	}

	public void SetUnderline(UnderlineStyle? value) {
		this.SetField(ref underline, value);
	}

	public ScriptPosition? GetScriptPosition() {
		return scriptPosition;
	}

	public void SetScriptPosition(ScriptPosition? value) {
		this.SetField(ref scriptPosition, value);
	}

	public int? GetFontFamily() {
		return fontFamily;
	}

	public void SetFontFamily(int? value) {
		this.SetField(ref fontFamily, value);
	}
	
	public int? GetFontSizeTwips() {
		if (fontSize == null)
			return null;

		// Adds 0.5 before truncating, so a non-negative size rounds to the nearest twip. For
		// example, 11.03 gives 220.6 + 0.5 = 221.1, which becomes 221.
		return (int) (fontSize.Value * 20d + 0.5);
	}

	public void SetFontSizeTwips(int? value) {
		// Divides by 20, so 240 twips is stored as 12. Null clears the size.
		SetFontSize(value == null ? null : value / 20d);
	}

	public override CharacterFormat Copy2() {
		return new CharacterFormat(this);
	}

	protected override bool EqualsCore(CharacterFormat other) {
		// Strings are compared with ==, which is ordinal and case-sensitive. The nullable fields
		// are equal when both are null or both hold equal values.
		return fontName == other.fontName &&
		    fontNameEastAsia == other.fontNameEastAsia &&
		    fontWeight == other.fontWeight &&
		    fontFamily == other.fontFamily &&
		    italic == other.italic &&
		    strikethrough == other.strikethrough &&
		    color == other.color &&
		    fontSize == other.fontSize &&
		    underline == other.underline &&
		    scriptPosition == other.scriptPosition;
	}

	protected override void PopulateHashState(ref HashBuilder hash) {
		// SafeHashCode handles the two strings, which may be null. The nullable value fields hash
		// null without throwing. Every field compared in EqualsCore is mixed in here, which keeps
		// equal formats hashing alike.
		hash.Add(HashCodeExtensions.SafeHashCode(this.fontName));
		hash.Add(HashCodeExtensions.SafeHashCode(this.fontNameEastAsia));
		hash.Add(this.fontWeight.GetHashCode());
		hash.Add(this.fontFamily.GetHashCode());
		hash.Add(this.italic.GetHashCode());
		hash.Add(this.strikethrough.GetHashCode());
		hash.Add(this.color.GetHashCode());
		hash.Add(this.fontSize.GetHashCode());
		hash.Add(this.underline.GetHashCode());
		hash.Add(this.scriptPosition.GetHashCode());
	}

	public override string ToString() {
		// Debug text made of label/value pairs, with the labels looked up in StringTable.
		return EqualityHelpers.FormatPairs(
				StringTable.GetLabel(-535363481), fontName,
				StringTable.GetLabel(-535163205), fontNameEastAsia,
				StringTable.GetLabel(-535601873), fontWeight,
				StringTable.GetLabel(-535755775), italic,
				StringTable.GetLabel(-535163722), strikethrough,
				StringTable.GetLabel(-535361784), color,
				StringTable.GetLabel(-535362227), fontSize,
				StringTable.GetLabel(-535376534), underline,
				StringTable.GetLabel(-535163224), scriptPosition,
				StringTable.GetLabel(-535163184), fontFamily);
	}
}
