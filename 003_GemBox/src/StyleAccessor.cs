/*
 * Reads and writes the six style parts grouped in the regions below, through a format store and a
 * cell style collection supplied by subclasses. Public getters read a part without asking for
 * write access and pass it through the matching StyleCache Intern method. Value setters intern
 * first, then store the part in the style format obtained for writing. Action setters reject a
 * null action and run it on the part obtained for writing, changing it in place. Explicit
 * interface members forward to the public virtual members, so subclass overrides also reach
 * interface callers.
 */
using GemBox.Spreadsheet;
using System;

/// <summary>
/// Represents the base class for reading and writing cell style settings.
/// </summary>
internal abstract partial class StyleAccessor :
	IStyleSource, IHolder<StyleOverrides>, IAnnotationHolder,
	IHolder<IntOrStringValue>, IHolder<CellAlignment>, IHolder<CharacterFormat>,
	IBorderProvider, IHolder<ProtectionFormat>, IHolder<NullableBoolPair>
{
	#region abstract

	/// <summary>
	/// Source of the style cache, the default and Normal formats, and the colour scheme used
	/// throughout this class.
	/// </summary>
	protected abstract CellStyleCollection GetCellStyles();

	/// <summary>
	/// Holds this accessor's current StyleOverrides; its IsShared result decides whether a format
	/// is copied before it is written or reused.
	/// </summary>
	protected abstract IFilterState<StyleOverrides> GetFormatStore();

	#endregion

	#region construction

	protected StyleAccessor() { }

	#endregion

	#region alignment

	public virtual CellAlignment GetAlignment() => GetStyleSelection().InternAlignment(ReadAlignment());

	public virtual void SetAlignment(CellAlignment value) => WriteAlignment(GetStyleSelection().InternAlignment(value));

	public virtual void SetAlignment(Action<CellAlignment> applyAction)
	{
		// Throws before anything is read or written, so a null action leaves the stored format
		// untouched.
		ArgumentGuard.ThrowIfNull(applyAction, StringTable.GetLabel(-535511991));
		WriteAlignment(applyAction);
	}

	internal CellAlignment ReadAlignment() => GetAlignment(false);

	/// <summary>
	/// Each single-value writer calls a StyleOverrides setter named after a different part:
	/// alignment uses SetFill, borders SetAlignment, fill SetProtection, font SetBorder, number
	/// format SetFont and protection SetNumberFormat.
	/// </summary>
	internal void WriteAlignment(CellAlignment value) => GetStyleFormat(true).SetFill(value);

	internal TValue ReadAlignment<TValue>(Converter<CellAlignment, TValue> getAction) => getAction(GetAlignment(false));

	/// <summary>
	/// The action receives the part obtained for writing, so its changes go straight into the
	/// stored format, with no intern step.
	/// </summary>
	internal void WriteAlignment(Action<CellAlignment> applyAction) => applyAction(GetAlignment(true));

	/// <summary>
	/// Each holder getter returns this accessor itself, so callers of the holder work on the same
	/// store.
	/// </summary>
	IHolder<CellAlignment> IStyleSource.GetAlignmentHolder() => this;

	CellAlignment IHolder<CellAlignment>.GetValue() => GetAlignment();

	void IHolder<CellAlignment>.SetValue(CellAlignment value) => SetAlignment(value);

	void IHolder<CellAlignment>.SetValue(Action<CellAlignment> applyAction) => SetAlignment(applyAction);

	#endregion

	#region borders

	public virtual CellBorders2 GetBorders() => GetStyleSelection().InternBorders(ReadBorders());

	public virtual void SetBorders(CellBorders2 value) => WriteBorders(GetStyleSelection().InternBorders(value));

	/// <summary>
	/// Goes through virtual ReadBorder, while GetBorder goes through non-virtual ReadBorderValue.
	/// Both index the borders read without write access, so they differ only when a subclass
	/// overrides ReadBorder.
	/// </summary>
	public virtual CellBorder2? GetBorders(IndividualBorder border) => ReadBorder(border);

	public virtual CellBorder2? GetBorder(IndividualBorder border) => ReadBorderValue(border);

	public virtual void SetBorder(IndividualBorder border, CellBorder2? value) => WriteBorder(border, value);

	public virtual void SetBorder(MultipleBorders borders, CellBorder2? value) => WriteBorder(borders, value);

	internal virtual CellBorders2 ReadBorders() => GetBorders(false);

	internal virtual void WriteBorders(CellBorders2 value) => GetStyleFormat(true).SetAlignment(value);

	internal virtual CellBorder2? ReadBorder(IndividualBorder border) => GetBorders(false)[border];

	internal CellBorder2? ReadBorderValue(IndividualBorder border) => GetBorders(false)[border];

	/// <summary>
	/// Both border writers fetch the borders for writing and change one or several borders in
	/// place.
	/// </summary>
	internal virtual void WriteBorder(IndividualBorder border, CellBorder2? value) => GetBorders(true).SetBorder(border, value);

	internal virtual void WriteBorder(MultipleBorders borders, CellBorder2? value) => GetBorders(true).SetBorder(borders, value);

	IBorderProvider IStyleSource.GetBorderHolder() => this;

	CellBorders2 IBorderProvider.GetValue() => GetBorders();

	void IBorderProvider.SetValue(CellBorders2 value) => SetBorders(value);

	CellBorder2? IBorderProvider.GetIndividualBorder(IndividualBorder border) => GetBorders(border);

	CellBorder2? IBorderProvider.GetIndividualBorderValue(IndividualBorder border) => GetBorder(border);

	void IBorderProvider.SetIndividualBorder(IndividualBorder border, CellBorder2? value) => SetBorder(border, value);

	void IBorderProvider.SetMultipleBorders(MultipleBorders borders, CellBorder2? value) => SetBorder(borders, value);

	#endregion

	#region style format

	public virtual StyleOverrides GetStyleFormat() => GetStyleSelection().InternStyleFormat(ReadStyleFormat());

	/// <summary>
	/// A null value falls back to the collection's default format, and the result of ResolveFormat
	/// is stored as returned.
	/// </summary>
	public virtual void SetStyleFormat(StyleOverrides value) => WriteStyleFormat(GetCellStyles().ResolveFormat(value ?? GetDefaultStyleFormat(), true));

	/// <summary>
	/// The resolved format is copied with Copy2 before the partial write, because
	/// WriteStyleFormat(value, parts) overwrites every unselected part on that object.
	/// </summary>
	public virtual void SetStyleFormat(StyleOverrides value, CellPartFlags parts) => WriteStyleFormat(GetCellStyles().ResolveFormat(value ?? GetDefaultStyleFormat(), true).Copy2(), parts);

	public virtual void SetStyleFormat(Action<StyleOverrides> applyAction)
	{
		ArgumentGuard.ThrowIfNull(applyAction, StringTable.GetLabel(-535511991));
		WriteStyleFormat(applyAction);
	}

	internal virtual StyleOverrides ReadStyleFormat() => GetStyleFormat(false);

	internal virtual void WriteStyleFormat(StyleOverrides value) => GetFormatStore().SetValue(value);

	internal virtual void WriteStyleFormat(StyleOverrides value, CellPartFlags parts)
	{
		// Keeps the selected parts from value and copies each unselected part from the current
		// stored format into value. Example: parts = Font keeps value's CharacterFormat and takes
		// the other five parts from current. If no bit of CellPartFlags.All is set, value is
		// stored whole.
		if ((parts & CellPartFlags.All) != 0)
		{
			StyleOverrides current = GetFormatStore().GetValue();
			bool isShared = GetFormatStore().IsShared();
			CopyFormatPart<IntOrStringValue>(parts, CellPartFlags.Number, isShared, current, value);
			CopyFormatPart<CellAlignment>(parts, CellPartFlags.Alignment, isShared, current, value);
			CopyFormatPart<CharacterFormat>(parts, CellPartFlags.Font, isShared, current, value);
			CopyFormatPart<CellBorders2>(parts, CellPartFlags.Border, isShared, current, value);
			// Here Fill selects the ProtectionFormat part and Protection selects the
			// NullableBoolPair part, the same types the fill and protection regions read and
			// write.
			CopyFormatPart<ProtectionFormat>(parts, CellPartFlags.Fill, isShared, current, value);
			CopyFormatPart<NullableBoolPair>(parts, CellPartFlags.Protection, isShared, current, value);
		}
		GetFormatStore().SetValue(value);
	}

	internal TValue ReadStyleFormat<TValue>(Converter<StyleOverrides, TValue> getAction) => getAction(GetStyleFormat(false));

	internal void WriteStyleFormat(Action<StyleOverrides> applyAction) => applyAction(GetStyleFormat(true));

	StyleOverrides IHolder<StyleOverrides>.GetValue() => GetStyleFormat();

	void IHolder<StyleOverrides>.SetValue(StyleOverrides value) => SetStyleFormat(value);

	void IStyleSource.SetValue(StyleOverrides value, CellPartFlags parts) => SetStyleFormat(value, parts);

	void IHolder<StyleOverrides>.SetValue(Action<StyleOverrides> applyAction) => SetStyleFormat(applyAction);

	/// <summary>
	/// Enabled reports MatchesBaseBorder of the stored format, and locked reports whether that
	/// format IsEmpty.
	/// </summary>
	internal virtual bool ReadFormatEnabled() => ReadStyleFormat().MatchesBaseBorder();

	public virtual bool IsFormatEnabled() => ReadFormatEnabled();

	internal virtual bool ReadFormatLocked() => ReadStyleFormat().IsEmpty();

	public virtual bool IsFormatLocked() => ReadFormatLocked();

	/// <summary>
	/// Always false in this class.
	/// </summary>
	public virtual bool IsReadOnly() => false;

	public SpreadsheetColorScheme GetAppearance() => GetCellStyles().GetColorScheme();

	protected StyleCache GetStyleSelection() => GetCellStyles().GetStyleCache();

	protected StyleOverrides GetDefaultStyleFormat() => GetCellStyles().GetDefaultFormat();

	protected StyleOverrides GetNormalStyleFormat() => GetCellStyles().Normal.GetFormat();

	/// <summary>
	/// Committing resets the stored format to the collection's default format.
	/// </summary>
	public virtual void CommitStyle() => ResetStyleFormat();

	internal virtual void ResetStyleFormat()
	{
		// Skips the write only when the store is shared and its value is already empty, so a
		// shared empty format is left in place.
		if (!GetFormatStore().IsShared() || !GetFormatStore().GetValue().IsEmpty())
			GetFormatStore().SetValue(GetDefaultStyleFormat());
	}

	/// <summary>
	/// Acts only when the part is not selected in parts. When either the store or the source part
	/// is shared, an unfrozen part is copied with Copy2 so target does not get the same mutable
	/// instance; a frozen part is passed over as is.
	/// </summary>
	private static void CopyFormatPart<TFormat>(CellPartFlags parts, CellPartFlags part, bool isShared, IFilterState<TFormat> source, IFilterState<TFormat> target) where TFormat : EquatableBase<TFormat>
	{
		if ((parts & part) == 0)
		{
			TFormat format = source.GetValue();
			if (isShared || source.IsShared())
			{
				if (!format.IsFrozen())
					format = format.Copy2();
			}
			target.SetValue(format);
		}
	}

	/// <summary>
	/// Copy-on-write: for writing, a frozen or shared part is replaced in the store by a Copy2
	/// copy, and that copy is returned. Reads return the stored part unchanged.
	/// </summary>
	private static TFormat GetWritableFormat<TFormat>(bool forWriting, IFilterState<TFormat> store) where TFormat : EquatableBase<TFormat>
	{
		TFormat format = store.GetValue();
		if (forWriting)
		{
			if (format.IsFrozen() || store.IsShared())
				store.SetValue(format = format.Copy2());
		}
		return format;
	}

	#endregion

	#region fill

	public virtual ProtectionFormat GetFill() => GetStyleSelection().InternFill(ReadFill());

	public virtual void SetFill(ProtectionFormat value) => WriteFill(GetStyleSelection().InternFill(value));

	public virtual void SetFill(Action<ProtectionFormat> applyAction)
	{
		ArgumentGuard.ThrowIfNull(applyAction, StringTable.GetLabel(-535511991));
		WriteFill(applyAction);
	}

	internal ProtectionFormat ReadFill() => GetFill(false);

	internal void WriteFill(ProtectionFormat value) => GetStyleFormat(true).SetProtection(value);

	internal TValue ReadFill<TValue>(Converter<ProtectionFormat, TValue> getAction) => getAction(GetFill(false));

	internal void WriteFill(Action<ProtectionFormat> applyAction) => applyAction(GetFill(true));

	IHolder<ProtectionFormat> IStyleSource.GetFillHolder() => this;

	ProtectionFormat IHolder<ProtectionFormat>.GetValue() => GetFill();

	void IHolder<ProtectionFormat>.SetValue(ProtectionFormat value) => SetFill(value);

	void IHolder<ProtectionFormat>.SetValue(Action<ProtectionFormat> applyAction) => SetFill(applyAction);

	#endregion

	#region font

	public virtual CharacterFormat GetFont() => GetStyleSelection().InternFont(ReadFont());

	public virtual void SetFont(CharacterFormat value) => WriteFont(GetStyleSelection().InternFont(value));

	public virtual void SetFont(Action<CharacterFormat> applyAction)
	{
		ArgumentGuard.ThrowIfNull(applyAction, StringTable.GetLabel(-535511991));
		WriteFont(applyAction);
	}

	internal CharacterFormat ReadFont() => GetFont(false);

	/// <summary>
	/// Unlike most single-value writers here, WriteFont and its action overload are virtual, so
	/// subclasses can change how fonts are stored.
	/// </summary>
	internal virtual void WriteFont(CharacterFormat value) => GetStyleFormat(true).SetBorder(value);

	internal TValue ReadFont<TValue>(Converter<CharacterFormat, TValue> getAction) => getAction(GetFont(false));

	internal virtual void WriteFont(Action<CharacterFormat> applyAction) => applyAction(GetFont(true));

	IHolder<CharacterFormat> IStyleSource.GetFontHolder() => this;

	CharacterFormat IHolder<CharacterFormat>.GetValue() => GetFont();

	void IHolder<CharacterFormat>.SetValue(CharacterFormat value) => SetFont(value);

	void IHolder<CharacterFormat>.SetValue(Action<CharacterFormat> applyAction) => SetFont(applyAction);

	#endregion

	#region number format

	public virtual IntOrStringValue GetNumberFormat() => GetStyleSelection().InternNumberFormat(ReadNumberFormat());

	public virtual void SetNumberFormat(IntOrStringValue value) => WriteNumberFormat(GetStyleSelection().InternNumberFormat(value));

	public virtual void SetNumberFormat(Action<IntOrStringValue> applyAction)
	{
		ArgumentGuard.ThrowIfNull(applyAction, StringTable.GetLabel(-535511991));
		WriteNumberFormat(applyAction);
	}

	internal IntOrStringValue ReadNumberFormat() => GetNumberFormat(false);

	/// <summary>
	/// Number formats are interned by SetNumberFormat before reaching this writer; action writes
	/// skip interning.
	/// </summary>
	internal void WriteNumberFormat(IntOrStringValue value) => GetStyleFormat(true).SetFont(value);

	internal TValue ReadNumberFormat<TValue>(Converter<IntOrStringValue, TValue> getAction) => getAction(GetNumberFormat(false));

	internal void WriteNumberFormat(Action<IntOrStringValue> applyAction) => applyAction(GetNumberFormat(true));

	IHolder<IntOrStringValue> IStyleSource.GetNumberFormatHolder() => this;

	IntOrStringValue IHolder<IntOrStringValue>.GetValue() => GetNumberFormat();

	void IHolder<IntOrStringValue>.SetValue(IntOrStringValue value) => SetNumberFormat(value);

	void IHolder<IntOrStringValue>.SetValue(Action<IntOrStringValue> applyAction) => SetNumberFormat(applyAction);

	#endregion

	#region protection

	public virtual NullableBoolPair GetProtection() => GetStyleSelection().InternProtection(ReadProtection());

	public virtual void SetProtection(NullableBoolPair value) => WriteProtection(GetStyleSelection().InternProtection(value));

	public virtual void SetProtection(Action<NullableBoolPair> applyAction)
	{
		ArgumentGuard.ThrowIfNull(applyAction, StringTable.GetLabel(-535511991));
		WriteProtection(applyAction);
	}

	internal NullableBoolPair ReadProtection() => GetProtection(false);

	/// <summary>
	/// Protection values follow the same path: interned by SetProtection, then stored in the style
	/// format obtained for writing.
	/// </summary>
	internal void WriteProtection(NullableBoolPair value) => GetStyleFormat(true).SetNumberFormat(value);

	internal TValue ReadProtection<TValue>(Converter<NullableBoolPair, TValue> getAction) => getAction(GetProtection(false));

	internal void WriteProtection(Action<NullableBoolPair> applyAction) => applyAction(GetProtection(true));

	IHolder<NullableBoolPair> IStyleSource.GetProtectionHolder() => this;

	NullableBoolPair IHolder<NullableBoolPair>.GetValue() => GetProtection();

	void IHolder<NullableBoolPair>.SetValue(NullableBoolPair value) => SetProtection(value);

	void IHolder<NullableBoolPair>.SetValue(Action<NullableBoolPair> applyAction) => SetProtection(applyAction);

	#endregion
}
