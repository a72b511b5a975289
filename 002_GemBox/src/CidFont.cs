/*
 * Describes one face of a custom font family: its key, numeric metrics, label, a lazily created
 * value map and a per-glyph width table. The constructor and every setter run the metrics through
 * shared validators, and each setter first asks the owning family whether edits are allowed.
 * Tracking and leading are read from the parent family. The parent is attached after construction
 * and cleared on cloning.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

internal sealed class CidFont : FaceSource {
	private FontKey2 fontKey;
	private double width;
	private double height;
	private double offsetX;
	private double scaleFactor;
	private double offsetY;
	private double angle;
	private string label;
	private DefaultValues valueMap;
	private Dictionary<int, double> glyphWidths;
	private CustomFontFamily parent;

	#region Constructors and destructors

	public CidFont() {
	}

	/// <summary>
	/// Each metric gets the same check as its setter, so clamped values are what get stored.
	/// glyphWidths is kept by reference.
	/// </summary>
	internal CidFont(
		FontKey2 fontKey,
		double width,
		double height,
		double offsetX,
		double scaleFactor,
		double offsetY,
		double angle,
		string label,
		DefaultValues valueMap,
		Dictionary<int, double> glyphWidths) {
		this.fontKey = fontKey;
		ValidateScale(ref width, ResourceStrings.ResolveString(1898192541));
		this.width = width;
		ValidateScale(ref height, ResourceStrings.ResolveString(1898192526));
		this.height = height;
		ValidateOffset(ref offsetX, ResourceStrings.ResolveString(1898419672));
		this.offsetX = offsetX;
		ValidateScale(ref scaleFactor, ResourceStrings.ResolveString(1898419648));
		this.scaleFactor = scaleFactor;
		ValidateOffset(ref offsetY, ResourceStrings.ResolveString(1898192572));
		this.offsetY = offsetY;
		ValidateScale(ref angle, ResourceStrings.ResolveString(1898192544));
		this.angle = angle;
		this.label = label;
		this.valueMap = valueMap;
		this.glyphWidths = glyphWidths;
	}

	internal Dictionary<int, double> GetGlyphWidths() {
		return glyphWidths;
	}

	#endregion

	#region Public and protected members

	public override bool IsStyleShared() => true;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal override Uri SourceUri => GetParent()?.fontWriter?.GetUri();

	public CustomFontFamily GetParent() => parent;

	private void SetParent(CustomFontFamily value) {
		parent = value;
	}

	protected override FontSelectionBase GetContainer() => GetParent();

	public override FontKey2 GetBrush() => fontKey;

	/// <summary>
	/// Rejects a key already found among the parent's faces. A detached font accepts any key.
	/// </summary>
	public override void SetBrush(FontKey2 value) {
		CheckEditable();
		if (GetParent() != null && GetParent().GetFaces().IndexOf(value) >= 0)
			throw new ArgumentException(ResourceStrings.ResolveString(1898192581));
		fontKey = value;
	}

	internal void AttachParent(CustomFontFamily value) {
		SetParent(value);
	}

	internal override void AttachParent(FontSelectionBase value) {
		AttachParent((CustomFontFamily) value);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal override IEnumerable<KeyValuePair<CultureInfo, string>> LocalizedNames => new KeyValuePair<CultureInfo, string>[] { new KeyValuePair<CultureInfo, string>(CultureTable.GetCultureByLcid(1033), GetText()) };

	/// <summary>
	/// Width and height come from the parent's tracking and leading. Without a parent these throw
	/// NotSupportedException.
	/// </summary>
	public override double GetWidthFromParent() => (GetParent() ?? throw new NotSupportedException()).GetTracking();

	internal override double GetWidthFromParentInternal() => (GetParent() ?? throw new NotSupportedException()).GetTracking();

	public override double GetHeightFromParent() => (GetParent() ?? throw new NotSupportedException()).GetLeading();

	/// <summary>
	/// Multiplies by 1000 and adds 0.5 before the int cast, which rounds halves up for non-negative
	/// values. Tracking 0.6006 gives 601 and leading 1.2 gives 1200.
	/// </summary>
	public override int GetPixelSize(out int pixelWidth, ITextMeasurer measurer) {
		pixelWidth = (int) (GetWidthFromParent() * 1000d + 0.5);
		return (int) (GetHeightFromParent() * 1000d + 0.5);
	}

	public override double GetWidth() {
		return width;
	}

	public override void SetWidth(double value) {
		CheckEditable();
		ValidateScale(ref value, ResourceStrings.ResolveString(1898192541));
		width = value;
	}

	public override double GetHeight() {
		return height;
	}

	public override void SetHeight(double value) {
		CheckEditable();
		ValidateScale(ref value, ResourceStrings.ResolveString(1898192526));
		height = value;
	}

	public override double GetOffsetX() {
		return offsetX;
	}

	public override void SetOffsetX(double value) {
		CheckEditable();
		ValidateOffset(ref value, ResourceStrings.ResolveString(1898419672));
		offsetX = value;
	}

	public override double GetScaleFactor() {
		return scaleFactor;
	}

	public override void SetScaleFactor(double value) {
		CheckEditable();
		ValidateScale(ref value, ResourceStrings.ResolveString(1898419648));
		scaleFactor = value;
	}

	public override double GetOffsetY() {
		return offsetY;
	}

	public override void SetOffsetY(double value) {
		CheckEditable();
		ValidateOffset(ref value, ResourceStrings.ResolveString(1898192572));
		offsetY = value;
	}

	public override double GetAngle() {
		return angle;
	}

	public override void SetAngle(double value) {
		CheckEditable();
		ValidateScale(ref value, ResourceStrings.ResolveString(1898192544));
		angle = value;
	}

	public override string GetLabel() {
		return label;
	}

	public override void SetLabel(string value) {
		CheckEditable();
		label = value;
	}

	/// <summary>
	/// Created on first read. HasValueFor checks the field directly, so a query never allocates a
	/// map.
	/// </summary>
	public override DefaultValues GetValueMap() => valueMap ?? (valueMap = new DefaultValues());

	internal override bool HasValueFor(int key) => valueMap != null && valueMap.ContainsKey(key);

	protected override FaceSource CloneStyle() => CloneStyleInternal();

	/// <summary>
	/// MemberwiseClone copies fields shallowly, and the clone is detached from any parent. The
	/// clone gets its own value map only when the source's map is writable. A read-only map and
	/// glyphWidths stay shared.
	/// </summary>
	internal CidFont CloneStyleInternal() {
		CidFont clone = (CidFont) MemberwiseClone();
		clone.SetParent(null);
		if (valueMap != null && !valueMap.IsReadOnly)
			clone.valueMap = valueMap.Clone();
		return clone;
	}

	/// <summary>
	/// Edits are checked only while attached. The parent's EnsureEditable decides.
	/// </summary>
	private void CheckEditable() {
		GetParent()?.EnsureEditable();
	}

	/// <summary>
	/// NaN throws. Values above 100, including positive infinity, become 100. Zero or negative
	/// values throw with a different message. Angle passes through this check too, so it must be
	/// positive.
	/// </summary>
	internal static void ValidateScale(ref double value, string name) {
		if (double.IsNaN(value))
			throw new ArgumentException(FormatHelpers.FormatMessage(name));
		if (value > 100d) {
			value = 100d;
			return;
		}
		if (value <= 0d)
			throw new ArgumentException(FormatHelpers.FormatPath(name));
	}

	/// <summary>
	/// Only NaN throws. Everything else is clamped into [-100, 100], so -250 becomes -100.
	/// </summary>
	internal static void ValidateOffset(ref double value, string name) {
		if (double.IsNaN(value))
			throw new ArgumentException(FormatHelpers.FormatMessage(name));
		if (value > 100d) {
			value = 100d;
			return;
		}
		if (value < -100d)
			value = -100d;
	}

	#endregion
}
