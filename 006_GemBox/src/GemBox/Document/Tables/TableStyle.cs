/*
 * Defines a table style with five property stores (table, row, cell, paragraph, character) and a
 * collection of conditional formats keyed by TableStyleFormatType. The public format properties
 * wrap the style itself, so reads and writes go to the live stores. The TryResolve implementations
 * look for a value in three places, in order: the conditional formats that apply to the given row
 * or cell, then the style's own store, then the BaseStyle chain. IsFormatApplicable and
 * ApplyBorder decide which formats apply, reading first/last row and column flags from a pooled
 * FormatScope. Each method that rents a scope returns it when it finishes. Setting Document
 * attaches all stores and conditional formats to the document.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;


namespace GemBox.Document.Tables
{
	#region TableStyle

	/// <summary>
	/// Represents a style that is used for formatting tables.
	/// </summary>
	public sealed partial class TableStyle : Style,
		IFormatSource<TableProperties>, IFormatHolder<TableProperties>, ITryConverter<TableProperties>, ITableStyleSource<TableProperties>,
		IFormatSource<ShapeProperties>, IFormatHolder<ShapeProperties>, ITryConverter<ShapeProperties>, ITableStyleSource<ShapeProperties>,
		IFormatSource<CellStyleProperties>, IFormatHolder<CellStyleProperties>, ITryConverter<CellStyleProperties>, ITableStyleSource<CellStyleProperties>,
		IFormatSource<ParagraphProperties>, IFormatHolder<ParagraphProperties>, ITryConverter<ParagraphProperties>, ITableStyleSource<ParagraphProperties>,
		IFormatSource<TextStyle>, IFormatHolder<TextStyle>, ITryConverter<TextStyle>, ITableStyleSource<TextStyle>
	{
		#region Initialization

		/// <summary>
		/// Initializes a new instance of the <see cref="TableStyle"/> class.
		/// </summary>
		/// <param name="name">Name of the table style.</param>
		public TableStyle(string? name) : base(name)
		{
			// The stores start empty and unattached; the Document setter attaches them to a
			// document later.
			this.tableStore = new TableProperties();
			this.rowStore = new ShapeProperties();
			this.cellStore = new CellStyleProperties();
			this.paragraphStore = new ParagraphProperties();
			this.characterStore = new TextStyle();

			this.conditionalFormats = new TableStyleFormatCollection();
		}

		#endregion

		#region Properties

		/// <inheritdoc/>
		public override StyleType StyleType => StyleType.Table;

		/// <summary>
		/// Gets the collection of conditional formats of this table
		/// that specify when and which formats should be used when formatting a table.
		/// </summary>
		public TableStyleFormatCollection ConditionalFormats
		{
			// Always returns the same collection instance created in the constructor.
			get { return this.conditionalFormats; }
		}

		/// <summary>
		/// Gets or sets the format that is used for formatting a table.
		/// </summary>
		public TableFormat TableFormat
		{
			// Each get creates a new wrapper over this style, so the wrapper reads the current
			// table store rather than a snapshot.
			get { return new TableFormat((IFormatSource<TableProperties>)this); }
			[param: AllowNull]
			set
			{
				// Null resets the store through SetItem(null), which installs document defaults or
				// a fresh empty object. Otherwise the field is passed by reference so SetStyle can
				// write the store directly.
				if (value == null)
					((IFormatHolder<TableProperties>)this).SetItem(null);
				else
					value.SetStyle(this, ref this.tableStore);
			}
		}

		/// <summary>
		/// Gets or sets the format that is used for formatting a table row.
		/// </summary>
		public TableRowFormat RowFormat
		{
			get { return new TableRowFormat((IFormatSource<ShapeProperties>)this); }
			[param: AllowNull]
			set
			{
				if (value == null)
					((IFormatHolder<ShapeProperties>)this).SetItem(null);
				else
					value.SetStyle(this, ref this.rowStore);
			}
		}

		/// <summary>
		/// Gets or sets the format that is used for formatting a table cell.
		/// </summary>
		public TableCellFormat CellFormat
		{
			get { return new TableCellFormat((IFormatSource<CellStyleProperties>)this); }
			[param: AllowNull]
			set
			{
				if (value == null)
					((IFormatHolder<CellStyleProperties>)this).SetItem(null);
				else
					value.SetStyle(this, ref this.cellStore);
			}
		}

		/// <summary>
		/// Gets or sets the format that is used for formatting a paragraph.
		/// </summary>
		public ParagraphFormat ParagraphFormat
		{
			get { return new ParagraphFormat((IFormatSource<ParagraphProperties>)this); }
			[param: AllowNull]
			set
			{
				if (value == null)
					((IFormatHolder<ParagraphProperties>)this).SetItem(null);
				else
					value.SetStyle(this, ref this.paragraphStore);
			}
		}

		/// <summary>
		/// Gets or sets the format that is used for formatting the characters in a paragraph.
		/// </summary>
		public CharacterFormat CharacterFormat
		{
			get { return new CharacterFormat((IFormatSource<TextStyle>)this); }
			[param: AllowNull]
			set
			{
				if (value == null)
					((IFormatHolder<TextStyle>)this).SetItem(null);
				else
					value.SetStyle((IFormatSource<TextStyle>)this, ref this.characterStore);
			}
		}

		/// <summary>
		/// Gets or sets the base style from which this style should get its missing formatting.
		/// </summary>
		public TableStyle? BaseStyle
		{
			get { return this.baseStyle; }
			// Goes through BaseStyleCore so that CheckBaseStyle runs on every assignment.
			set { this.BaseStyleCore = value; }
		}
		#endregion

		#region Non-Public Properties

		/// <inheritdoc/>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override Style? BaseStyleCore
		{
			get { return this.baseStyle; }
			set
			{
				// CheckBaseStyle runs before the field changes. A non-null value that passes the
				// check but is not a TableStyle makes the cast throw InvalidCastException.
				CheckBaseStyle(value);
				this.baseStyle = (TableStyle?)value;
			}
		}

		/// <inheritdoc/>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override DocumentModel? Document
		{
			get
			{
				// There is no document field; the document is read from the table store, and the
				// other stores receive the same document in the setter.
				return this.tableStore?.GetDocument();
			}
			[param: DisallowNull]
			protected set
			{
				// Detaching is not supported; assigning null throws InvalidOperationException.
				if (value == null)
					throw new InvalidOperationException();

				// Each store is attached first and its matching descriptor is then touched with
				// this style, in the order table, row, cell, paragraph, character.
				this.tableStore.SetDocument(value);
				value.GetFormatDefaults().GetTableDescriptor().Touch(this);

				this.rowStore.SetDocument(value);
				value.GetFormatDefaults().GetRowDescriptor().Touch(this);

				this.cellStore.SetDocument(value);
				value.GetFormatDefaults().GetCellDescriptor().Touch(this);

				this.paragraphStore.SetDocument(value);
				value.GetFormatDefaults().GetParagraphDescriptor().Touch(this);

				this.characterStore.SetDocument(value);
				value.GetFormatDefaults().GetCharacterDescriptor().Touch(this);

				// Conditional formats hold their own stores, so they must be attached as well.
				foreach (var format in this.conditionalFormats)
					format.Document = value;
			}
		}

		TableProperties IFormatHolder<TableProperties>.GetItem()
		{
			return this.tableStore;
		}

		void IFormatHolder<TableProperties>.SetItem(TableProperties? item)
		{
			// With no document a new empty TableProperties is used; with a document, the
			// document's default table properties are used. The other four SetItem methods follow
			// the same pattern for their own store type.
			this.tableStore = item ?? (this.Document == null ? new TableProperties() : this.Document.GetFormatDefaults().GetDefaultTableProperties());
		}

		StyleDescriptor<TableProperties>? IFormatHolder<TableProperties>.GetDescriptor()
		{
			return this.Document?.GetFormatDefaults().GetTableDescriptor();
		}

		bool ITryConverter<TableProperties>.TryMap<TOutput>(Func<TableProperties, TOutput> func, out TOutput value)
		{
			// All five TryMap implementations delegate to the same generic TryGetFormatValue,
			// differing only in the store type.
			return TryGetFormatValue(func, out value);
		}

		ShapeProperties IFormatHolder<ShapeProperties>.GetItem()
		{
			return this.rowStore;
		}

		void IFormatHolder<ShapeProperties>.SetItem(ShapeProperties? item)
		{
			this.rowStore = item ?? (this.Document == null ? new ShapeProperties() : this.Document.GetFormatDefaults().GetDefaultRowProperties());
		}

		StyleDescriptor<ShapeProperties>? IFormatHolder<ShapeProperties>.GetDescriptor()
		{
			return this.Document?.GetFormatDefaults().GetRowDescriptor();
		}

		bool ITryConverter<ShapeProperties>.TryMap<TOutput>(Func<ShapeProperties, TOutput> func, out TOutput value)
		{
			return TryGetFormatValue(func, out value);
		}

		CellStyleProperties IFormatHolder<CellStyleProperties>.GetItem()
		{
			return this.cellStore;
		}

		void IFormatHolder<CellStyleProperties>.SetItem(CellStyleProperties? item)
		{
			this.cellStore = item ?? (this.Document == null ? new CellStyleProperties() : this.Document.GetFormatDefaults().GetDefaultCellProperties());
		}

		StyleDescriptor<CellStyleProperties>? IFormatHolder<CellStyleProperties>.GetDescriptor()
		{
			return this.Document?.GetFormatDefaults().GetCellDescriptor();
		}

		bool ITryConverter<CellStyleProperties>.TryMap<TOutput>(Func<CellStyleProperties, TOutput> func, out TOutput value)
		{
			return TryGetFormatValue(func, out value);
		}

		ParagraphProperties IFormatHolder<ParagraphProperties>.GetItem()
		{
			return this.paragraphStore;
		}

		void IFormatHolder<ParagraphProperties>.SetItem(ParagraphProperties? item)
		{
			this.paragraphStore = item ?? (this.Document == null ? new ParagraphProperties() : this.Document.GetFormatDefaults().GetDefaultParagraphProperties());
		}

		StyleDescriptor<ParagraphProperties>? IFormatHolder<ParagraphProperties>.GetDescriptor()
		{
			return this.Document?.GetFormatDefaults().GetParagraphDescriptor();
		}

		bool ITryConverter<ParagraphProperties>.TryMap<TOutput>(Func<ParagraphProperties, TOutput> func, out TOutput value)
		{
			return TryGetFormatValue(func, out value);
		}

		TextStyle IFormatHolder<TextStyle>.GetItem()
		{
			return this.characterStore;
		}

		void IFormatHolder<TextStyle>.SetItem(TextStyle? item)
		{
			this.characterStore = item ?? (this.Document == null ? new TextStyle() : this.Document.GetFormatDefaults().GetDefaultCharacterProperties());
		}

		StyleDescriptor<TextStyle>? IFormatHolder<TextStyle>.GetDescriptor()
		{
			return this.Document?.GetFormatDefaults().GetCharacterDescriptor();
		}

		bool ITryConverter<TextStyle>.TryMap<TOutput>(Func<TextStyle, TOutput> func, out TOutput value)
		{
			return TryGetFormatValue(func, out value);
		}

		#endregion

		#region Methods

		#region Non-Public

		/// <inheritdoc/>
		internal override Style CreateCopy()
		{
			// Only the name is passed to the constructor; all other state comes from
			// CopyPropertiesFrom.
			var newStyle = new TableStyle(Name);
			newStyle.CopyPropertiesFrom(this);

			return newStyle;
		}

		/// <inheritdoc/>
		internal override bool HasSameFormatting(Style? other)
		{
			// The table store is compared with MatchesDeep, row, cell and paragraph stores with
			// IsEquivalent, and the character store with HasEquivalentCharacterStyle; the first
			// mismatch returns false.
			if (!base.HasSameFormatting(other))
				return false;

			var otherTableStyle = (TableStyle)other!;
			if (!this.tableStore.MatchesDeep(otherTableStyle.tableStore) ||
				!this.rowStore.IsEquivalent(otherTableStyle.rowStore) ||
				!this.cellStore.IsEquivalent(otherTableStyle.cellStore) ||
				!this.paragraphStore.IsEquivalent(otherTableStyle.paragraphStore) ||
				!this.characterStore.HasEquivalentCharacterStyle(otherTableStyle.characterStore))
				return false;

			// Checks every TableStyleFormatType value. For example, if this style has a FirstRow
			// format and the other does not, the result is false; if both have one, their
			// formatting must match.
			foreach (TableStyleFormatType type in Enum.GetValues(typeof(TableStyleFormatType)))
			{
				var containsType = this.ConditionalFormats.Contains(type);
				var otherContainsType = otherTableStyle.ConditionalFormats.Contains(type);

				if (containsType != otherContainsType || (containsType && otherContainsType && !this.ConditionalFormats[type].HasSameFormatting(otherTableStyle.ConditionalFormats[type])))
					return false;
			}

			return true;
		}
		#endregion

		/// <inheritdoc/>
		internal override bool HasSameFormattingAll(Style? other)
		{
			bool result;

			var otherTableStyle = other as TableStyle;
			// The && chain stops at a null otherTableStyle, so the later uses of it with the
			// null-forgiving operator never see null.
			result = otherTableStyle != null && HasSameFormatting(other)

				&& TableFormat.HasSameFormatting(otherTableStyle.TableFormat)
				&& RowFormat.HasSameFormatting(otherTableStyle.RowFormat)
				&& CellFormat.HasSameFormatting(otherTableStyle.CellFormat)
				&& ParagraphFormat.HasSameFormatting(otherTableStyle.ParagraphFormat)
				&& CharacterFormat.HasSameFormatting(otherTableStyle.CharacterFormat);

			if (!result)
				return result;

			foreach (TableStyleFormatType type in Enum.GetValues(typeof(TableStyleFormatType)))
			{
				// The first flag is true when neither style has the type, and the second when both
				// have it and match fully. A type passes only if one of the flags is true, and the
				// first failing type ends the loop.
				bool bothContain = !this.ConditionalFormats.Contains(type) && !otherTableStyle!.ConditionalFormats.Contains(type);
				bool bothContainAndAreEqual = this.ConditionalFormats.Contains(type) && otherTableStyle!.ConditionalFormats.Contains(type) && this.ConditionalFormats[type].HasSameFormattingAll(otherTableStyle.ConditionalFormats[type]);
				result &= bothContain | bothContainAndAreEqual;

				if (!result)
					return result;
			}

			return result;
		}

		bool ITableStyleSource<TableProperties>.TryResolve<TOutput>(TableStyleOptions options, Element source, Func<TableProperties, TOutput> func, out TOutput result)
		{
			// For table properties only the WholeTable conditional format is consulted, before the
			// own store and the base style chain.
			if (ConditionalFormats.Contains(TableStyleFormatType.WholeTable) && ((ITryConverter<TableProperties>)ConditionalFormats[TableStyleFormatType.WholeTable]).TryMap<TOutput>(func, out result))
				return true;

			return TryResolve<TableProperties, TOutput>(options, source, func, out result);
		}

		bool ITableStyleSource<ShapeProperties>.TryResolve<TOutput>(TableStyleOptions options, Element source, Func<ShapeProperties, TOutput> func, out TOutput result)
		{
			var row = (TableRow)source;

			// Row values come from the first applicable conditional format that yields a value,
			// then from the own row store, then from the base style.
			if (ResolveFormat(options, row, func, ResolveRowFormat<TOutput>, out result))
				return true;

			return TryResolve<ShapeProperties, TOutput>(options, source, func, out result);
		}

		bool ITableStyleSource<CellStyleProperties>.TryResolve<TOutput>(TableStyleOptions options, Element source, Func<CellStyleProperties, TOutput> func, out TOutput result)
		{
			// A border request is recognised by its output type. The getter delegate's target then
			// reveals which border side is being asked for, and the later steps use that side.
			var isBorderValue = typeof(TOutput) == typeof(SingleBorder?);
			var lastAppliedBorder = isBorderValue ? (SingleBorderType)((TableCellFormat.BorderValueGetter)func.Target!).GetBorderType() : default(SingleBorderType);

			var cell = (TableCell)source;
			var table = cell.Parent.Parent;
			// One scope is shared between the format enumeration and ApplyBorder, so flags set
			// while enumerating affect border decisions for the same cell. The finally block
			// returns it even on an early return.
			var helper = FormatScope.Rent();
			try
			{
				foreach (var format in GetApplicableFormats(options, cell, helper))
				{
					// For border values, a format is asked for the border only when ApplyBorder
					// says its region supplies that side of this cell. Non-border values skip that
					// check.
					if ((!isBorderValue || ApplyBorder(lastAppliedBorder, format.FormatType, cell, this.tableStore.GetRowBandSize(), this.tableStore.GetColumnBandSize(), helper)) && ((ITryConverter<CellStyleProperties>)format).TryMap(func, out result))
						return true;

					// For a right border in a banded-rows format on a cell that does not reach the
					// last column, the format is asked for the border at index 5 of its border
					// collection. An empty collection maps to null.
					if (isBorderValue && lastAppliedBorder == SingleBorderType.Right)
					{
						if ((format.FormatType == TableStyleFormatType.OddBandedRows || format.FormatType == TableStyleFormatType.EvenBandedRows) && (cell.GetColumnIndex() + cell.ColumnSpan < table.GetColumnCount()))
						{
							if (((ITryConverter<CellStyleProperties>)format).TryMap(properties => properties.GetBorders().GetCount() != 0 ? (TOutput)(object)properties.GetBorders()[5] : (TOutput)(object)null!, out result))
								return true;
						}
					}
				}
			}
			finally
			{
				helper.Return();
			}

			// For non-diagonal borders, the own cell store is skipped and lookup goes straight to
			// the base style. Diagonal borders and non-border values still check the own store
			// first.
			return TryResolve(options, source, func, out result, isBorderValue && lastAppliedBorder != SingleBorderType.DiagonalDown && lastAppliedBorder != SingleBorderType.DiagonalUp);
		}

		bool ITableStyleSource<ParagraphProperties>.TryResolve<TOutput>(TableStyleOptions options, Element source, Func<ParagraphProperties, TOutput> func, out TOutput result)
		{
			var cell = (TableCell)source;

			if (ResolveFormat(options, cell, func, ResolveParagraphFormat<TOutput>, out result))
				return true;

			return TryResolve<ParagraphProperties, TOutput>(options, source, func, out result);
		}

		bool ITableStyleSource<TextStyle>.TryResolve<TOutput>(TableStyleOptions options, Element source, Func<TextStyle, TOutput> func, out TOutput result)
		{
			var cell = (TableCell)source;

			if (ResolveFormat(options, cell, func, ResolveCharacterFormat<TOutput>, out result))
				return true;

			return TryResolve<TextStyle, TOutput>(options, source, func, out result);
		}

		/// <summary>
		/// The own store is checked through the store's TryMap unless forced past it. Recursion
		/// into the base style re-runs that style's conditional formats for the same element. The
		/// (object) casts let the generic T select the right interface.
		/// </summary>
		private bool TryResolve<T, U>(TableStyleOptions options, Element source, Func<T, U> func, [MaybeNullWhen(false)] out U result, bool forceBaseStyleApplication = false) where T : SelfBound<T>
		{
			if (!forceBaseStyleApplication && ((IFormatSource<T>)(object)this).GetItem().TryMap(func, out result))
				return true;

			if (BaseStyle == null)
			{
				// The end of the base chain with no value found gives default and false.
				result = default;
				return false;
			}

			return ((ITableStyleSource<T>)(object)BaseStyle).TryResolve(options, source, func, out result);
		}

		/// <returns><c>Scope-based</c> enumerable object.</returns>
		internal IEnumerable<TableStyleFormat> GetApplicableFormats(TableStyleOptions options, TableRow row)
		{
			// Passing null makes the iterator rent its own scope, which it returns only after the
			// last applicable format has been yielded.
			return GetApplicableFormats(options, row, null);
		}

		/// <returns><c>Scope-based</c> enumerable object.</returns>
		internal IEnumerable<TableStyleFormat> GetApplicableFormats(TableStyleOptions options, TableCell cell)
		{
			return GetApplicableFormats(options, cell, null);
		}

		private IEnumerable<TableStyleFormat> GetApplicableFormats(TableStyleOptions options, TableRow row, FormatScope? helper)
		{
			// Unlike the cell overload, this one does not seed the flags from options. They are
			// set only by FirstRow or LastRow formats met earlier in the enumeration.
			var shouldRecyleHelper = helper == null;
			helper ??= FormatScope.Rent();

			foreach (var format in this.ConditionalFormats.GetFormats(options))
				if (IsFormatApplicable(format.FormatType, row, this.tableStore.GetRowBandSize(), helper))
					yield return format;

			if (shouldRecyleHelper)
				helper.Return();
		}

		private IEnumerable<TableStyleFormat> GetApplicableFormats(TableStyleOptions options, TableCell cell, FormatScope? helper)
		{
			var shouldRecyleHelper = helper == null;
			helper ??= FormatScope.Rent();
			// The flags are seeded from the options bits before iterating, so banding skips header
			// rows and columns even if the FirstRow or FirstColumn format comes later in the
			// order.
			helper.SetFirstRow((options & TableStyleOptions.FirstRow) != 0);
			helper.SetFirstColumn((options & TableStyleOptions.FirstColumn) != 0);
			helper.SetLastRow((options & TableStyleOptions.LastRow) != 0);
			helper.SetLastColumn((options & TableStyleOptions.LastColumn) != 0);

			foreach (var format in this.ConditionalFormats.GetFormats(options))
				if (IsFormatApplicable(format.FormatType, cell, this.tableStore.GetRowBandSize(), this.tableStore.GetColumnBandSize(), helper))
					yield return format;

			if (shouldRecyleHelper)
				helper.Return();
		}

		/// <returns><c>true</c> if value is found; otherwise, <c>false</c>.</returns>
		internal bool ResolveFormat<TParameter, TOutput>(TableStyleOptions options, TableRow row, TParameter parameter, FormatResolver<TableStyleFormat, TParameter, TOutput> function, out TOutput result)
		{
			return ResolveFormat(options, row, null, parameter, function, out result);
		}

		private bool ResolveFormat<TParameter, TOutput>(TableStyleOptions options, TableRow row, FormatScope? helper, TParameter parameter, FormatResolver<TableStyleFormat, TParameter, TOutput> function, out TOutput result)
		{
			var shouldRecyleHelper = helper == null;
			helper ??= FormatScope.Rent();

			try
			{
				// Formats are tried in the order SelectFormats gives, and the first one that
				// applies and for which the resolver function returns true wins. Because FirstRow
				// and LastRow checks set scope flags, this order also affects banding.
				TableStyleFormatCollection.FormatEnumerator enumerator = this.ConditionalFormats.SelectFormats(options).GetEnumerator();
				while (enumerator.MoveNext())
				{
					var format = enumerator.GetCurrent();
					if (IsFormatApplicable(format.FormatType, row, this.tableStore.GetRowBandSize(), helper) && function(format, parameter, out result))
						return true;
				}
				// No applicable format produced a value.
				result = default!;
				return false;
			}
			finally
			{
				// A scope is returned only by the call that rented it; a scope passed in belongs
				// to the caller.
				if (shouldRecyleHelper)
					helper.Return();
			}
		}

		/// <returns><c>true</c> if value is found; otherwise, <c>false</c>.</returns>
		internal bool ResolveFormat<TParameter, TOutput>(TableStyleOptions options, TableCell cell, TParameter parameter, FormatResolver<TableStyleFormat, TParameter, TOutput> function, out TOutput result)
		{
			return ResolveFormat(options, cell, null, parameter, function, out result);
		}

		/// <summary>
		/// Like the row version, this does not seed the scope from options; only formats checked
		/// earlier set the flags.
		/// </summary>
		private bool ResolveFormat<TParameter, TOutput>(TableStyleOptions options, TableCell cell, FormatScope? helper, TParameter parameter, FormatResolver<TableStyleFormat, TParameter, TOutput> function, out TOutput result)
		{
			var shouldRecyleHelper = helper == null;
			helper ??= FormatScope.Rent();

			try
			{
				TableStyleFormatCollection.FormatEnumerator enumerator = this.ConditionalFormats.SelectFormats(options).GetEnumerator();
				while (enumerator.MoveNext())
				{
					var format = enumerator.GetCurrent();
					if (IsFormatApplicable(format.FormatType, cell, this.tableStore.GetRowBandSize(), this.tableStore.GetColumnBandSize(), helper) && function(format, parameter, out result))
						return true;
				}
				result = default!;
				return false;
			}
			finally
			{
				if (shouldRecyleHelper)
					helper.Return();
			}
		}

		/// <summary>
		/// Band index: the row index, minus one when a first row is flagged and the index is above
		/// 0, divided by the band size. With band size 2 and no header, rows 0–1 form group 0 (odd
		/// band) and rows 2–3 form group 1 (even band). A band size of 0 or less gives -1, which
		/// fails the odd test and passes the even test.
		/// </summary>
		private static bool IsFormatApplicable(TableStyleFormatType formatType, TableRow row, int bandedRowSize, FormatScope helper)
		{
			var table = row.Parent;
			var hBandingRowIndex = row.GetRowIndex();
			if (helper.HasFirstRow() && hBandingRowIndex > 0)
				hBandingRowIndex--;
			var rowGroupIndex = bandedRowSize > 0 ? hBandingRowIndex / bandedRowSize : -1;

			switch (formatType)
			{
				case TableStyleFormatType.WholeTable:
					// Always applicable.
					return true;
				// Column bands never apply to a whole row.
				case TableStyleFormatType.OddBandedColumns:
				case TableStyleFormatType.EvenBandedColumns:
					return false;
				case TableStyleFormatType.OddBandedRows:
					// A flagged header row and last row are left out of row banding.
					if (row.GetRowIndex() == 0 && helper.HasFirstRow())
						return false;
					if (row.GetRowIndex() == table.GetRowCount() - 1 && helper.HasLastRow())
						return false;
					return (rowGroupIndex & 1) == 0;
				case TableStyleFormatType.EvenBandedRows:
					if (row.GetRowIndex() == 0 && helper.HasFirstRow())
						return false;
					if (row.GetRowIndex() == table.GetRowCount() - 1 && helper.HasLastRow())
						return false;
					return (rowGroupIndex & 1) != 0;
				case TableStyleFormatType.FirstRow:
					// The flag is set whether or not this row is the first row, so later banding
					// checks in the same scope treat row 0 as a header.
					helper.SetFirstRow(true);
					return row.GetRowIndex() == 0;
				case TableStyleFormatType.LastRow:
					helper.SetLastRow(true);
					return row.GetRowIndex() == table.GetRowCount() - 1;
				case TableStyleFormatType.FirstColumn:
				case TableStyleFormatType.LastColumn:
				case TableStyleFormatType.TopLeftCell:
				case TableStyleFormatType.TopRightCell:
				case TableStyleFormatType.BottomLeftCell:
				case TableStyleFormatType.BottomRightCell:
					// Is not active since no cells from the rows are covered.
					return false;
				default:
					return false;
			}
		}

		/// <summary>
		/// Same row banding as the row overload, plus column banding with the column index shifted
		/// past a flagged first column.
		/// </summary>
		private static bool IsFormatApplicable(TableStyleFormatType formatType, TableCell cell, int bandedRowSize, int bandedColumnSize, FormatScope helper)
		{
			var row = cell.Parent;
			var table = row.Parent;

			var vBandingRowIndex = row.GetRowIndex();
			if (helper.HasFirstRow() && vBandingRowIndex > 0)
				vBandingRowIndex--;
			var vBandingRowGroupIndex = bandedRowSize > 0 ? vBandingRowIndex / bandedRowSize : -1;

			var hBandingCellIndex = cell.GetColumnIndex();
			if (helper.HasFirstColumn() && hBandingCellIndex > 0)
				hBandingCellIndex--;
			var hBandingCellGroupIndex = bandedColumnSize > 0 ? hBandingCellIndex / bandedColumnSize : -1;

			switch (formatType)
			{
				case TableStyleFormatType.WholeTable:
					// Always applicable.
					return true;
				case TableStyleFormatType.OddBandedColumns:
					if (cell.GetColumnIndex() == 0 && helper.HasFirstColumn())
						return false;
					// The last-column test uses index plus ColumnSpan. For example, in a
					// five-column table a cell at index 3 with span 2 reaches 5 and counts as
					// last.
					if (cell.GetColumnIndex() + cell.ColumnSpan == table.GetColumnCount() && helper.HasLastColumn())
						return false;
					return (hBandingCellGroupIndex & 1) == 0;
				case TableStyleFormatType.EvenBandedColumns:
					if (cell.GetColumnIndex() == 0 && helper.HasFirstColumn())
						return false;
					if (cell.GetColumnIndex() + cell.ColumnSpan == table.GetColumnCount() && helper.HasLastColumn())
						return false;
					return (hBandingCellGroupIndex & 1) != 0;
				case TableStyleFormatType.OddBandedRows:
					if (row.GetRowIndex() == 0 && helper.HasFirstRow())
						return false;
					if (row.GetRowIndex() == table.GetRowCount() - 1 && helper.HasLastRow())
						return false;
					return (vBandingRowGroupIndex & 1) == 0;
				case TableStyleFormatType.EvenBandedRows:
					if (row.GetRowIndex() == 0 && helper.HasFirstRow())
						return false;
					if (row.GetRowIndex() == table.GetRowCount() - 1 && helper.HasLastRow())
						return false;
					return (vBandingRowGroupIndex & 1) != 0;
				case TableStyleFormatType.FirstRow:
					helper.SetFirstRow(true);
					return row.GetRowIndex() == 0;
				case TableStyleFormatType.LastRow:
					helper.SetLastRow(true);
					return row.GetRowIndex() == table.GetRowCount() - 1;
				case TableStyleFormatType.FirstColumn:
					// As with FirstRow, the flag is set even when the cell is not in column 0.
					helper.SetFirstColumn(true);
					return cell.GetColumnIndex() == 0;
				case TableStyleFormatType.LastColumn:
					helper.SetLastColumn(true);
					return cell.GetColumnIndex() + cell.ColumnSpan == table.GetColumnCount();
				// Corner formats need both the row position and the column position to match; a
				// spanned cell counts as right-most when it reaches the last column.
				case TableStyleFormatType.TopLeftCell:
					return row.GetRowIndex() == 0 && cell.GetColumnIndex() == 0;
				case TableStyleFormatType.TopRightCell:
					return row.GetRowIndex() == 0 && cell.GetColumnIndex() + cell.ColumnSpan == table.GetColumnCount();
				case TableStyleFormatType.BottomLeftCell:
					return row.GetRowIndex() == table.GetRowCount() - 1 && cell.GetColumnIndex() == 0;
				case TableStyleFormatType.BottomRightCell:
					return row.GetRowIndex() == table.GetRowCount() - 1 && cell.GetColumnIndex() + cell.ColumnSpan == table.GetColumnCount();
				default:
					return false;
			}
		}

		/// <summary>
		/// Uses the position inside the band (%) rather than the band number (/). With band size 3,
		/// rows 0, 1 and 2 have positions 0, 1 and 2, so a banded-row top border applies at
		/// position 0 and the bottom border at position 2. With band size 0 the position is -1,
		/// which matches bandSize - 1, so bottom and right band edges apply to every cell.
		/// </summary>
		private static bool ApplyBorder(SingleBorderType lastAppliedBorder, TableStyleFormatType formatType, TableCell cell, int bandedRowSize, int bandedColumnSize, FormatScope helper)
		{
			var table = cell.Parent.Parent;

			var vBandingRowIndex = cell.GetRowIndex();
			if (helper.HasFirstRow() && vBandingRowIndex > 0)
				vBandingRowIndex--;
			var vBandingRowGroupIndex = bandedRowSize > 0 ? vBandingRowIndex % bandedRowSize : -1;

			var hBandingCellIndex = cell.GetColumnIndex();
			if (helper.HasFirstColumn() && hBandingCellIndex > 0)
				hBandingCellIndex--;
			var hBandingCellGroupIndex = bandedColumnSize > 0 ? hBandingCellIndex % bandedColumnSize : -1;

			switch (formatType)
			{
				// WholeTable never supplies borders in the border loop.
				case TableStyleFormatType.WholeTable:
					return false;
				case TableStyleFormatType.OddBandedColumns:
				case TableStyleFormatType.EvenBandedColumns:
					// Column bands supply top and bottom only at the table edges, and left and
					// right at the band edges. Row bands work the other way round.
					switch (lastAppliedBorder)
					{
						case SingleBorderType.Top:
							return cell.GetRowIndex() == 0;
						case SingleBorderType.Left:
							return hBandingCellGroupIndex == 0;
						case SingleBorderType.Bottom:
							return cell.GetRowIndex() + cell.RowSpan == table.GetRowCount();
						case SingleBorderType.Right:
							return hBandingCellGroupIndex == bandedColumnSize - 1;
						case SingleBorderType.DiagonalDown:
						case SingleBorderType.DiagonalUp:
							return true;
						default:
							return false;
					}
				case TableStyleFormatType.OddBandedRows:
				case TableStyleFormatType.EvenBandedRows:
					switch (lastAppliedBorder)
					{
						case SingleBorderType.Top:
							return vBandingRowGroupIndex == 0;
						case SingleBorderType.Left:
							return cell.GetColumnIndex() == 0;
						case SingleBorderType.Bottom:
							return vBandingRowGroupIndex == bandedRowSize - 1;
						case SingleBorderType.Right:
							return cell.GetColumnIndex() + cell.ColumnSpan == table.GetColumnCount();
						case SingleBorderType.DiagonalDown:
						case SingleBorderType.DiagonalUp:
							return true;
						default:
							return false;
					}
				// Header and footer rows take their own top and bottom borders; left and right
				// apply only at the table's outer columns.
				case TableStyleFormatType.FirstRow:
				case TableStyleFormatType.LastRow:
					switch (lastAppliedBorder)
					{
						case SingleBorderType.Top:
						case SingleBorderType.Bottom:
						case SingleBorderType.DiagonalDown:
						case SingleBorderType.DiagonalUp:
							return true;
						case SingleBorderType.Left:
							return cell.GetColumnIndex() == 0;
						case SingleBorderType.Right:
							return cell.GetColumnIndex() + cell.ColumnSpan == table.GetColumnCount();
						default:
							return false;
					}
				case TableStyleFormatType.FirstColumn:
				case TableStyleFormatType.LastColumn:
					switch (lastAppliedBorder)
					{
						case SingleBorderType.Left:
						case SingleBorderType.Right:
						case SingleBorderType.DiagonalDown:
						case SingleBorderType.DiagonalUp:
							return true;
						case SingleBorderType.Top:
							return cell.GetRowIndex() == 0;
						case SingleBorderType.Bottom:
							return cell.GetRowIndex() + cell.RowSpan == table.GetRowCount();
						default:
							return false;
					}
				// Corner formats already matched a single cell in IsFormatApplicable, so every
				// side applies.
				case TableStyleFormatType.TopLeftCell:
				case TableStyleFormatType.TopRightCell:
				case TableStyleFormatType.BottomLeftCell:
				case TableStyleFormatType.BottomRightCell:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// These adapters match the FormatResolver signature: the mapping function travels as the
		/// parameter and is applied to the format's store of the matching type.
		/// </summary>
		internal static bool ResolveRowFormat<U>(TableStyleFormat format, Func<ShapeProperties, U> func, out U value)
		{
			return ((ITryConverter<ShapeProperties>)format).TryMap<U>(func, out value);
		}

		internal static bool ResolveParagraphFormat<U>(TableStyleFormat format, Func<ParagraphProperties, U> func, out U value)
		{
			return ((ITryConverter<ParagraphProperties>)format).TryMap<U>(func, out value);
		}

		internal static bool ResolveCharacterFormat<U>(TableStyleFormat format, Func<TextStyle, U> func, out U value)
		{
			return ((ITryConverter<TextStyle>)format).TryMap<U>(func, out value);
		}

		#endregion

		#region FormatScope

		private sealed partial class FormatScope : IResettable
		{
			/// <summary>
			/// Private constructor: instances come from Rent only.
			/// </summary>
			private FormatScope()
			{
			}

			/// <summary>
			/// The four flags record whether a first or last row or column is treated as present.
			/// They are set from options or by the applicability checks.
			/// </summary>
			public bool HasFirstRow()
			{
				return this.firstRow;
			}

			public void SetFirstRow(bool value)
			{
				this.firstRow = value;
			}

			public bool HasLastRow()
			{
				return this.lastRow;
			}

			public void SetLastRow(bool value)
			{
				this.lastRow = value;
			}

			public bool HasFirstColumn()
			{
				return this.firstColumn;
			}

			public void SetFirstColumn(bool value)
			{
				this.firstColumn = value;
			}

			public bool HasLastColumn()
			{
				return this.lastColumn;
			}

			public void SetLastColumn(bool value)
			{
				this.lastColumn = value;
			}

			/// <summary>
			/// Reuses a pooled instance when one is available; otherwise allocates a new one.
			/// </summary>
			public static FormatScope Rent()
			{
				if (!ObjectPool<FormatScope>.TryRent(out var scope))
					return new FormatScope();

				return scope;
			}

			/// <summary>
			/// Clears all four flags so a reused scope starts with no header or footer assumptions.
			/// </summary>
			public void Reset()
			{
				SetFirstRow(false);
				SetLastRow(false);
				SetFirstColumn(false);
				SetLastColumn(false);
			}

			public void Return()
			{
				// After Return the scope goes back to the pool and must not be used by the caller
				// again.
				ObjectPool<FormatScope>.Return(this);
			}
		}

		#endregion
	}

	#endregion
}
