/*
 * Abstract base for a cell's content. Derived kinds supply value, formula, comment and hyperlink
 * access for a given worksheet, while the base holds the style overrides and an optional rich
 * value. The shared operations are built on those abstract members: Clear turns each ClearOptions
 * flag into a reset step, CopyTo moves the raw value and style to another cell, and
 * EnsureWrapTextStyle sets a fill flag for multi-line text and copies frozen styles before
 * changing them. The explicit IFilterState members read and write the same style field.
 */
using System;
using System.Collections.Generic;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.RichData;

#pragma warning disable 1591

internal abstract class CellContent : IFilterState<StyleOverrides> {
	protected RichValueBase RichValue;
	StyleOverrides _style;
	public abstract CellDataFactory GetKind();
	public abstract object GetValue(ExcelWorksheet worksheet);
	public abstract void SetValue(ExcelWorksheet worksheet, object value);
	internal abstract object GetRawValue(ExcelWorksheet worksheet);
	internal abstract void SetValueInternal(ExcelWorksheet worksheet, object value);
	public abstract CellValueType GetValueType(ExcelWorksheet worksheet);
	public abstract bool GetBoolValue(ExcelWorksheet worksheet);
	public abstract int GetIntValue(ExcelWorksheet worksheet);
	public abstract double GetDoubleValue(ExcelWorksheet worksheet);
	public abstract DateTime GetDateValue(ExcelWorksheet worksheet);
	public abstract string GetStringValue(ExcelWorksheet worksheet);
	public abstract void SetBoolValue(ExcelWorksheet worksheet, bool value);
	public abstract void SetIntValue(ExcelWorksheet worksheet, int value);
	public abstract void SetDoubleValue(ExcelWorksheet worksheet, double value);
	public abstract void SetDateValue(ExcelWorksheet worksheet, DateTime value);
	public abstract void SetString(ExcelWorksheet worksheet, string value);
	internal abstract DrawingState GetComment(ExcelWorksheet worksheet);
	internal abstract void SetComment(ExcelWorksheet worksheet, DrawingState comment);
	internal abstract NameInfo GetHyperlink(ExcelWorksheet worksheet);
	internal abstract void SetHyperlink(ExcelWorksheet worksheet, NameInfo hyperlink);
	public abstract void SetFormula(ExcelWorksheet worksheet, string formula);
	internal abstract void SetExtension(ExcelWorksheet worksheet, CellValueRange range);
	internal abstract void RemoveParsedFormulaInternal(ExcelWorksheet worksheet);
	public abstract CellContent CloneTo(ExcelWorksheet newWorksheet, ExcelWorksheet sourceWorksheet);
	protected abstract bool IsApplicable(ExcelWorksheet worksheet);

	protected CellContent() {
	}

	internal StyleOverrides GetStyle() {
		return _style;
	}

	internal void SetStyle(StyleOverrides value) {
		_style = value;
	}

	/// <summary>
	/// By default the base reports no comment, no hyperlink, no formula, no extension and no array
	/// range. Derived kinds can override these members.
	/// </summary>
	public virtual bool HasComment(ExcelWorksheet worksheet) {
		return false;
	}

	public virtual bool HasHyperlink(ExcelWorksheet worksheet) {
		return false;
	}

	public virtual string GetFormula(ExcelWorksheet worksheet) {
		return null;
	}

	internal virtual CellFormula GetExtension(ExcelWorksheet worksheet) {
		return null;
	}

	public virtual CellRange GetArrayRange() {
		return null;
	}

	/// <summary>
	/// The rich value lives in the field whatever worksheet is passed, because the base ignores the
	/// argument.
	/// </summary>
	public virtual RichValueBase GetRichValue(ExcelWorksheet worksheet) {
		return RichValue;
	}

	public virtual void SetRichValue(ExcelWorksheet worksheet, RichValueBase richValue) {
		this.RichValue = richValue;
	}

	internal void EnsureWrapTextStyle(ExcelWorksheet worksheet, object value) {
		var text = value as string;
		// Only string values that contain a line feed are handled, so other values and single-line
		// text leave the style unchanged.
		if (text != null && text.IndexOf('\n') != -1) {
			// Nothing is done when a fill already exists and its atwc() flag is true. A null flag
			// counts as false here.
			if (GetStyle().GetFill() != null && GetStyle().GetFill().atwc().GetValueOrDefault())
				return;
			StyleOverrides style = GetStyle();
			// A frozen style is copied before it is edited. A style that is not frozen is edited
			// in place.
			if (style.IsFrozen())
				style = style.Copy2();
			// A missing fill is copied from the fill reached through style.GetStyle().ctqd(), and
			// a frozen fill is copied too, so this method leaves those existing fill objects
			// unchanged.
			if (style.GetFill() == null)
				style.SetFill(style.GetStyle().ctqd().GetFill().Copy2());
			else if (style.GetFill().IsFrozen())
				style.SetFill(style.GetFill().Copy2());
			style.GetFill().atwd(true);
			// Only a copied style has to be passed to cbcp together with this cell. An edit made
			// in place is already visible through GetStyle().
			if (!ReferenceEquals(style, GetStyle()))
				worksheet.Parent.Styles.cond().cbcp(this, style);
		}
	}

	public void Clear(ExcelWorksheet worksheet, ClearOptions options) {
		// Each flag is tested on its own, so any combination clears the matching parts in this
		// order: content, then format, then comment, then hyperlink.
		if ((options & ClearOptions.Content) != 0)
			SetValueToNull(worksheet);
		if ((options & ClearOptions.Format) != 0)
			ClearFormat(worksheet);
		if ((options & ClearOptions.Comment) != 0)
			RemoveCommentIfNeeded(worksheet);
		if ((options & ClearOptions.Hyperlink) != 0)
			RemoveHyperlinkIfNeeded(worksheet);
	}

	public void CopyTo(CellContent destCell, ExcelWorksheet destWorksheet) {
		if (GetKind() == destCell.GetKind())
			throw new ArgumentException(StringTable.GetLabel(-535511292));
		// The value travels through the raw getter and the internal setter. The source style is
		// then applied to destCell through the destination workbook's styles.
		destCell.SetValueInternal(destWorksheet, GetRawValue(destWorksheet));
		destWorksheet.Parent.Styles.cond().cbcp(destCell, GetStyle());
	}

	internal bool IsApplicableTo(ExcelRow row, int columnIndex) {
		// True only when the content applies to the row's worksheet and NeedsNewStyleOnFormatClear
		// also returns true.
		return IsApplicable(row.crcd()) && NeedsNewStyleOnFormatClear(row, columnIndex);
	}

	void SetValueToNull(ExcelWorksheet worksheet) {
		// The write is skipped when the raw value is already null.
		if (GetRawValue(worksheet) != null)
			SetValueInternal(worksheet, null);
	}

	void RemoveCommentIfNeeded(ExcelWorksheet worksheet) {
		if (HasComment(worksheet))
			SetComment(worksheet, null);
	}

	void RemoveHyperlinkIfNeeded(ExcelWorksheet worksheet) {
		if (HasHyperlink(worksheet))
			SetHyperlink(worksheet, null);
	}

	void ClearFormat(ExcelWorksheet worksheet) {
		SetStyle(worksheet.Parent.Styles.conl());
	}

	/// <summary>
	/// Returns true only when every one of these holds: the cell's style is the default object from
	/// conl(), the row base style is null or that same object, the column at columnIndex is out of
	/// range, null or has that base style, and there is no array range. All comparisons check
	/// object identity.
	/// </summary>
	bool NeedsNewStyleOnFormatClear(ExcelRow row, int columnIndex) {
		var defaultStyle = row.crcd().Parent.Styles.conl();
		if ((object)GetStyle() != (object)defaultStyle)
			return false;
		var rowStyle = row.crcc().__nfc113327d3ab5b9350822a73().GetBaseStyle();
		if (rowStyle != null && (object)rowStyle != (object)defaultStyle)
			return false;
		IList<StyleOverride> columns = row.crcd().Columns.derk;
		var column = columnIndex >= 0 && columnIndex < columns.Count ? columns[columnIndex] : null;
		if (column != null && (object)column.GetBaseStyle() != (object)defaultStyle)
			return false;
		if (GetArrayRange() != null)
			return false;
		return true;
	}

	StyleOverrides IFilterState<StyleOverrides>.__nb034b3aeb6ad952235f173a9() {
		return GetStyle();
	}

	void IFilterState<StyleOverrides>.__n74204b2ba335ea6565f5a5e4(StyleOverrides reference) {
		SetStyle(reference);
	}

	/// <summary>
	/// This member is not supported for cell content and throws every time it is called.
	/// </summary>
	bool IFilterState<StyleOverrides>.__n13021c60187db4b4f2dae3d9() {
		throw new InvalidOperationException();
	}
}
