/*
 * Applies border edges across a block of grid cells, converts cell values for a binding layer,
 * tracks sizes and a running maximum width, holds cell text as either a plain string or rich text,
 * and translates data-validation values, cell ranges and enum members to and from text. CellGrid2
 * owns its row collection and border editor and reads cells row first, then column.
 * ValidationValueCodec is stateless: each Format or Join method has a Parse or Split partner that
 * reads the same text shape back. The four nested mappers pair each enum member with one
 * StringTable label in both directions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using GemBox.Spreadsheet;

/// <summary>
/// A grid of rows, each holding cells; the indexer and ApplyBorders both select the row first and
/// then the cell within it.
/// </summary>
internal sealed class CellGrid2 : ContentGeometry
{
	/// <summary>
	/// Stays null until GetOrCreateExtras first runs, so HasExtras can report its presence without
	/// allocating it.
	/// </summary>
	private ElementContainer extras;

	private readonly CellBorderEditor borderEditor;

	private readonly RowCollection rows;

	private Row activeRow;

	private GraphicsState3 activeCell;

	private bool pendingChanges;

	private bool suspended;

	private bool recalculating;

	private bool locked;

	public CellGrid2(IValueSource3 a = null)
	{
		// Both collections are built before Initialize runs, so they already exist while it
		// executes.
		borderEditor = new CellBorderEditor(this);
		rows = new RowCollection(this);
		Initialize(a);
	}

	public CellBorderEditor GetBorderEditor()
	{
		return borderEditor;
	}

	public RowCollection GetRowCollection()
	{
		return rows;
	}

	internal Row ActiveRow
	{
		get
		{
			return activeRow;
		}
		set
		{
			activeRow = value;
		}
	}

	internal GraphicsState3 ActiveCell
	{
		get
		{
			return activeCell;
		}
		set
		{
			activeCell = value;
		}
	}

	/// <summary>
	/// Sets edge f on the cells of a rectangle: a is the first cell index within a row, b the first
	/// row, c the count of cells per row, d the count of rows. Each side is written only where the
	/// cell's IsVisible reports false for that side, so existing visible borders are left
	/// untouched.
	/// </summary>
	public void ApplyBorders(int a, int b, int c, int d, BorderSides e, BorderEdge f)
	{
		// An empty edge leaves every cell unchanged.
		if (f.IsEmpty())
		{
			return;
		}
		// Bounds are inclusive: for a=2, b=3, c=4, d=2 the loops cover rows 3 to 4 and cells 2 to
		// 5.
		int height = b + d - 1;
		for (int i = b; i <= height; i++)
		{
			Row row = GetRowCollection()[i];
			int width = a + c - 1;
			for (int i2 = a; i2 <= width; i2++)
			{
				GraphicsState3 cell = row.GetCells()[i2];
				// Outer sides go only on the rectangle's boundary: Top on the first row, Left on
				// the first cell, Bottom on the last row, Right on the last cell.
				if (HasFlag(e, BorderSides.Top) && i == b && !cell.IsVisible(BorderSide.Top))
				{
					cell.GetFilters().SetTop(f);
				}
				if (HasFlag(e, BorderSides.Left) && i2 == a && !cell.IsVisible(BorderSide.Left))
				{
					cell.GetFilters().SetLeft(f);
				}
				if (HasFlag(e, BorderSides.Bottom) && i == height && !cell.IsVisible(BorderSide.Bottom))
				{
					cell.GetFilters().SetBottom(f);
				}
				if (HasFlag(e, BorderSides.Right) && i2 == width && !cell.IsVisible(BorderSide.Right))
				{
					cell.GetFilters().SetRight(f);
				}
				// Inner horizontal lines: a bottom edge on every row except the last, and a top
				// edge on every row except the first.
				if (HasFlag(e, BorderSides.Horizontal))
				{
					// A negative GetStartColumn value is read as a row offset: with -2 on row 5,
					// the cell in the same position on row 3 must hold 2. Only cells at zero, or
					// whose offset leads back to such a matching cell, get the bottom edge.
					if (i < height && (cell.GetStartColumn() == 0 || (cell.GetStartColumn() < 0 && -cell.GetStartColumn() == GetRowCollection()[i + cell.GetStartColumn()].GetCells()[i2].GetStartColumn())) && !cell.IsVisible(BorderSide.Bottom))
					{
						cell.GetFilters().SetBottom(f);
					}
					// Cells with a negative GetStartColumn value never receive the inner top edge.
					if (i > b && cell.GetStartColumn() >= 0 && !cell.IsVisible(BorderSide.Top))
					{
						cell.GetFilters().SetTop(f);
					}
				}
				if (HasFlag(e, BorderSides.Vertical))
				{
					// Mirrors the horizontal rule along the row: a negative GetStartRow value is
					// an offset to an earlier cell in this row, which must hold the negated value.
					if (i2 < width && (cell.GetStartRow() == 0 || (cell.GetStartRow() < 0 && -cell.GetStartRow() == row.GetCells()[i2 + cell.GetStartRow()].GetStartRow())) && !cell.IsVisible(BorderSide.Right))
					{
						cell.GetFilters().SetRight(f);
					}
					if (i2 > a && cell.GetStartRow() >= 0 && !cell.IsVisible(BorderSide.Left))
					{
						cell.GetFilters().SetLeft(f);
					}
				}
				// Diagonals are set only on cells whose GetEnabled returns true, at any position
				// in the rectangle.
				if (HasFlag(e, BorderSides.DiagonalDown) && cell.GetEnabled() && !cell.IsVisible(BorderSide.DiagonalDown))
				{
					cell.GetFilters().SetDiagonalDown(f);
				}
				if (HasFlag(e, BorderSides.DiagonalUp) && cell.GetEnabled() && !cell.IsVisible(BorderSide.DiagonalUp))
				{
					cell.GetFilters().SetDiagonalUp(f);
				}
			}
		}
	}

	/// <summary>
	/// True only when every bit of b is set in a, so a combined mask such as two sides together
	/// needs both of them present.
	/// </summary>
	private static bool HasFlag(BorderSides a, BorderSides b)
	{
		return (a & b) == b;
	}

	public bool GetPendingChanges()
	{
		return pendingChanges;
	}

	public void SetPendingChanges(bool a)
	{
		pendingChanges = a;
	}

	public bool GetSuspended()
	{
		return suspended;
	}

	public void SetSuspended(bool a)
	{
		suspended = a;
	}

	public bool GetRecalculating()
	{
		return recalculating;
	}

	public void SetRecalculating(bool a)
	{
		recalculating = a;
	}

	public bool HasExtras()
	{
		return extras != null;
	}

	public ElementContainer GetOrCreateExtras()
	{
		return extras ?? (extras = new ElementContainer(this));
	}

	/// <summary>
	/// Row a, then cell b within that row.
	/// </summary>
	[IndexerName("Cell")]
	public GraphicsState3 this[int a, int b]
	{
		get
		{
			return GetRowCollection()[a].GetCells()[b];
		}
	}

	public bool GetLocked()
	{
		return locked;
	}

	public void SetLocked(bool a)
	{
		locked = a;
	}

	public override ElementBase CreateStyle()
	{
		return new DefaultStyle2();
	}
}

/// <summary>
/// Binds CellValue4 objects to the cell-value descriptor; reading wraps a Value2 through
/// CellValue4.Create, and writing unwraps the content back into a Value2.
/// </summary>
internal sealed class ValueConverter7 : ConverterBase<CellValue4>
{
	internal ValueConverter7(BindingContext a)
		: base(a, BindingContext.CellValueDescriptor)
	{
	}

	[SpecialName]
	protected override ValueDescriptor GetValueDescriptor()
	{
		return BindingContext.CellValueDescriptor;
	}

	/// <summary>
	/// Ignores its argument and returns the same label for every value.
	/// </summary>
	protected override string GetDisplayText(CellValue4 a)
	{
		return StringTable.GetLabel(-535442655);
	}

	private protected override CellValue4 ReadValue(Value2 a)
	{
		return CellValue4.Create(a);
	}

	private protected override Value2 GetCellAddress(CellValue4 a)
	{
		return a.GetContent().ToValue();
	}

	/// <summary>
	/// Empty and error values yield null; every other value is formatted from b, the descriptor's
	/// name and the names of both the value's underlying type and the cell-value object type.
	/// </summary>
	protected override string FormatCellText(Value2 a, int b)
	{
		PdfObjectType type = a.GetUnderlying();
		if (type == PdfObjectType.Empty || type == PdfObjectType.Error)
		{
			return null;
		}
		return StringFormatter.Format(b, GetValueDescriptor().GetName(), EnumNames.GetName(a.GetUnderlying()), EnumNames.GetName(ObjectType.CellValue));
	}
}

/// <summary>
/// A holder of range, bound, padding, indent and margin values; its only computed member is
/// UpdateMaxWidth.
/// </summary>
internal sealed class SizeTracker
{
	public DimensionRange PrimaryRange;

	public DimensionRange SecondaryRange;

	public DimensionRange TertiaryRange;

	private int minRow;

	private int maxRow;

	private int minColumn;

	private int maxColumn;

	private int maxWidth;

	private long totalSize;

	private int leftPadding;

	private int rightPadding;

	private int topPadding;

	private int bottomPadding;

	private int indent;

	private int margin;

	public int GetMinRow()
	{
		return minRow;
	}

	public void SetMinRow(int a)
	{
		minRow = a;
	}

	public int GetMaxRow()
	{
		return maxRow;
	}

	public void SetMaxRow(int a)
	{
		maxRow = a;
	}

	public int GetMinColumn()
	{
		return minColumn;
	}

	public void SetMinColumn(int a)
	{
		minColumn = a;
	}

	public int GetMaxColumn()
	{
		return maxColumn;
	}

	public void SetMaxColumn(int a)
	{
		maxColumn = a;
	}

	public int GetMaxWidth()
	{
		return maxWidth;
	}

	public void SetMaxWidth(int a)
	{
		maxWidth = a;
	}

	public long GetTotalSize()
	{
		return totalSize;
	}

	public void SetTotalSize(long a)
	{
		totalSize = a;
	}

	public int GetLeftPadding()
	{
		return leftPadding;
	}

	public void SetLeftPadding(int a)
	{
		leftPadding = a;
	}

	public int GetRightPadding()
	{
		return rightPadding;
	}

	public void SetRightPadding(int a)
	{
		rightPadding = a;
	}

	public int GetTopPadding()
	{
		return topPadding;
	}

	public void SetTopPadding(int a)
	{
		topPadding = a;
	}

	public int GetBottomPadding()
	{
		return bottomPadding;
	}

	public void SetBottomPadding(int a)
	{
		bottomPadding = a;
	}

	public int GetIndent()
	{
		return indent;
	}

	public void SetIndent(int a)
	{
		indent = a;
	}

	public int GetMargin()
	{
		return margin;
	}

	public void SetMargin(int a)
	{
		margin = a;
	}

	/// <summary>
	/// Reads elements 1, 2 and 4 only, so the span needs at least five elements. It raises MaxWidth
	/// to the largest magnitude among them and never lowers it: for a[1]=-7, a[2]=3, a[4]=5 the
	/// candidate is 7. Widening to int before Math.Abs keeps -32768 from overflowing.
	/// </summary>
	public void UpdateMaxWidth(Span<short> a)
	{
		int val = Math.Abs((int)a[1]);
		int val2 = Math.Abs((int)a[2]);
		int val3 = Math.Abs((int)a[4]);
		int num = ((val2 > val) ? val2 : val);
		num = ((val3 > num) ? val3 : num);
		if (num > GetMaxWidth())
		{
			SetMaxWidth(num);
		}
	}
}

/// <summary>
/// Holds either a string or a TextRuns object in one field, with isRichText recording which; a
/// default instance counts as a plain string whose value is null.
/// </summary>
internal struct CellText : IEquatable<CellText>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly object value;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool isRichText;

	public CellText(string a)
	{
		value = a;
		isRichText = false;
	}

	public CellText(TextRuns a)
	{
		value = a;
		isRichText = true;
	}

	public readonly bool IsRichText()
	{
		return isRichText;
	}

	private string AsString()
	{
		return (string)value;
	}

	private TextRuns AsRichText()
	{
		return (TextRuns)value;
	}

	/// <summary>
	/// Returns null for rich text, so callers must check IsRichText or GetRichText before treating
	/// null as an absent string.
	/// </summary>
	public string GetText()
	{
		if (IsRichText())
		{
			return null;
		}
		return AsString();
	}

	public TextRuns GetRichText()
	{
		if (!IsRichText())
		{
			return null;
		}
		return AsRichText();
	}

	public override bool Equals(object a)
	{
		if (a is CellText other)
		{
			return Equals(other);
		}
		return false;
	}

	/// <summary>
	/// A plain and a rich value are never equal; two plain values compare by string content, and
	/// two rich values through TextRuns.Equals.
	/// </summary>
	public bool Equals(CellText a)
	{
		if (IsRichText() != a.IsRichText())
		{
			return false;
		}
		if (!IsRichText())
		{
			return AsString() == a.AsString();
		}
		return AsRichText().Equals(a.AsRichText());
	}

	public override int GetHashCode()
	{
		// For a default instance the string is null, which hashes as zero.
		return HashBuilder.Combine(IsRichText().GetHashCode(), IsRichText() ? AsRichText().GetHashCode() : (AsString()?.GetHashCode() ?? 0));
	}

	public override string ToString()
	{
		if (!IsRichText())
		{
			return AsString();
		}
		return AsRichText().ToString();
	}
}

/// <summary>
/// Stateless text conversion for data-validation settings; each Format or Join method is meant to
/// be read back by its Parse or Split partner.
/// </summary>
internal static class ValidationValueCodec
{
	/// <summary>
	/// Ranges are separated by single spaces, and the final trailing space is trimmed, so an empty
	/// collection gives an empty string.
	/// </summary>
	internal static string JoinRanges(CellRangeCollection a)
	{
		StringBuilder stringBuilder = new StringBuilder();
		foreach (CellRange item in a)
		{
			stringBuilder.Append(FormatRange(item));
			stringBuilder.Append(' ');
		}
		if (stringBuilder.Length > 0)
		{
			stringBuilder.Length--;
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// A 1x1 range is written as its start position alone; any larger range is written as start, a
	/// fixed label, then end.
	/// </summary>
	private static string FormatRange(CellRange a)
	{
		if (a.Height != 1 || a.Width != 1)
		{
			return a.StartPosition + StringTable.GetLabel(-535622782) + a.EndPosition;
		}
		return a.StartPosition;
	}

	/// <summary>
	/// Each space-separated token, after the outer whitespace is trimmed, becomes one subrange of
	/// worksheet b.
	/// </summary>
	internal static CellRangeCollection ParseRanges(string a, ExcelWorksheet b)
	{
		CellRangeCollection cellRangeCollection = new CellRangeCollection();
		foreach (string item in a.Trim().Split(' '))
		{
			cellRangeCollection.Add(b.Cells.GetSubrange(item));
		}
		return cellRangeCollection;
	}

	/// <summary>
	/// Turns a validation value into formula text; c is passed through to the date encoding and
	/// base-date lookup.
	/// </summary>
	internal static string FormatValidationValue(object a, DataValidationType b, bool c)
	{
		// Integral types and float are widened to double first, so the numeric case below only has
		// to handle double and decimal.
		switch (Convert.GetTypeCode(a))
		{
		case TypeCode.SByte:
		case TypeCode.Byte:
		case TypeCode.Int16:
		case TypeCode.UInt16:
		case TypeCode.Int32:
		case TypeCode.UInt32:
		case TypeCode.Int64:
		case TypeCode.UInt64:
		case TypeCode.Single:
			a = Convert.ToDouble(a, CultureInfo.InvariantCulture);
			break;
		}
		switch (b)
		{
		case DataValidationType.WholeNumber:
		case DataValidationType.Decimal:
		case DataValidationType.TextLength:
			// Numbers are written in the invariant culture; a value of any other type falls back
			// to quoted text.
			if (!(a is double num2))
			{
				if (!(a is decimal num))
				{
					return QuoteValue(a.ToString());
				}
				return num.ToString(CultureInfo.InvariantCulture);
			}
			return num2.ToString(CultureInfo.InvariantCulture);
		case DataValidationType.Date:
			if (!(a is DateTime value))
			{
				return QuoteValue(a.ToString());
			}
			return Utilities.GetEncodedDateTime(value, c).ToString(CultureInfo.InvariantCulture);
		// A TimeSpan is added to the base date for c and encoded like a date; ParseValidationValue
		// later subtracts that base date again.
		case DataValidationType.Time:
			if (!(a is TimeSpan timeSpan))
			{
				return QuoteValue(a.ToString());
			}
			return Utilities.GetEncodedDateTime(ExcelFile.GetBaseDate(c) + timeSpan, c).ToString(CultureInfo.InvariantCulture);
		case DataValidationType.List:
		{
			// Strings are excluded because they are themselves enumerable. Null items are skipped
			// and the others are joined by commas inside one pair of '"' characters.
			if (a is IEnumerable enumerable and not string)
			{
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append('"');
				foreach (object item in enumerable)
				{
					if (item != null)
					{
						stringBuilder.Append(item.ToString().Replace(StringTable.GetLabel(-535720286), StringTable.GetLabel(-535822045)));
						stringBuilder.Append(',');
					}
				}
				// Trims the trailing comma; with no non-null items the builder holds only the
				// opening '"', so the result is an empty pair of '"' characters.
				if (stringBuilder.Length > 1)
				{
					stringBuilder.Length -= 1;
				}
				stringBuilder.Append('"');
				return stringBuilder.ToString();
			}
			return QuoteValue(a.ToString());
		}
		default:
			return QuoteValue(a.ToString());
		}
	}

	private static string QuoteValue(string a)
	{
		// Text starting with '=' and longer than one character is emitted without that character
		// instead of being quoted; a lone "=" is quoted.
		if (StringHelper.StartsWith(a, '=') && a.Length > 1)
		{
			return a.Substring(1, a.Length - 1);
		}
		// Every other value is wrapped in a fixed label on both sides, after each inner occurrence
		// of that label is replaced.
		return StringTable.GetLabel(-535720286) + a.Replace(StringTable.GetLabel(-535720286), StringTable.GetLabel(-535822045)) + StringTable.GetLabel(-535720286);
	}

	/// <summary>
	/// Joins non-null items with a separator label, wrapping in '"' any item that contains '"' or a
	/// comma.
	/// </summary>
	internal static string JoinList(IEnumerable a)
	{
		StringBuilder stringBuilder = new StringBuilder();
		foreach (object item in a)
		{
			if (item != null)
			{
				string text = item.ToString();
				bool flag = StringHelper.Contains(text, '"') || StringHelper.Contains(text, ',');
				if (flag)
				{
					stringBuilder.Append('"');
				}
				stringBuilder.Append(text.Replace(StringTable.GetLabel(-535720286), StringTable.GetLabel(-535822045)));
				if (flag)
				{
					stringBuilder.Append('"');
				}
				stringBuilder.Append(StringTable.GetLabel(-535621664));
			}
		}
		// Removes the last two characters, which the code treats as the trailing separator.
		if (stringBuilder.Length > 1)
		{
			stringBuilder.Length -= 2;
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Reverses FormatValidationValue for type b; text that does not parse as the type's number
	/// falls through to UnquoteValue.
	/// </summary>
	internal static object ParseValidationValue(string a, DataValidationType b, bool c)
	{
		switch (b)
		{
		case DataValidationType.WholeNumber:
		case DataValidationType.TextLength:
			// Yields a boxed int when the value fits, otherwise a long, so callers may receive
			// either type.
			if (int.TryParse(a, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result))
			{
				return result;
			}
			if (long.TryParse(a, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result2))
			{
				return result2;
			}
			return UnquoteValue(a);
		case DataValidationType.Decimal:
			// Double is tried first, so decimal is reached only when double parsing fails.
			if (double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out var result3))
			{
				return result3;
			}
			if (decimal.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out var result4))
			{
				return result4;
			}
			return UnquoteValue(a);
		case DataValidationType.Date:
			if (double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out var result5))
			{
				return Utilities.GetDecodedDateTime(result5, c);
			}
			return UnquoteValue(a);
		case DataValidationType.Time:
			if (double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out var result6))
			{
				// Subtracting the base date turns the decoded DateTime back into the TimeSpan that
				// was encoded.
				return Utilities.GetDecodedDateTime(result6, c) - ExcelFile.GetBaseDate(c);
			}
			return UnquoteValue(a);
		case DataValidationType.List:
			// Needs more than the two quote characters; the inner text is split on every comma and
			// each item trimmed, so quoted items with embedded commas are not kept together here.
			if (a != null && StringHelper.StartsWith(a, '"') && StringHelper.EndsWith(a, '"') && a.Length > 2)
			{
				return new List<string>(a.Substring(1, a.Length - 2).Replace(StringTable.GetLabel(-535822045), StringTable.GetLabel(-535720286)).Split(',')).ConvertAll((string s) => s.Trim());
			}
			return UnquoteValue(a);
		default:
			return UnquoteValue(a);
		}
	}

	/// <summary>
	/// Null or empty text gives null, never an empty string.
	/// </summary>
	private static string UnquoteValue(string a)
	{
		if (string.IsNullOrEmpty(a))
		{
			return null;
		}
		if (StringHelper.StartsWith(a, '"') && StringHelper.EndsWith(a, '"'))
		{
			// A quoted value of two characters or fewer is returned as is, quotes included.
			if (a.Length <= 2)
			{
				return a;
			}
			return a.Substring(1, a.Length - 2).Replace(StringTable.GetLabel(-535822045), StringTable.GetLabel(-535720286));
		}
		// Unquoted text is returned with a fixed label prepended.
		return StringTable.GetLabel(-535704661) + a;
	}

	/// <summary>
	/// Splits on commas that lie outside '"' pairs, judged by whether the count of '"' seen so far
	/// is even. In a,"b,c",d the middle comma sits at an odd count and stays inside the second
	/// item. Each item is trimmed and passed through UnquoteItem.
	/// </summary>
	internal static object SplitList(string a)
	{
		StringBuilder stringBuilder = new StringBuilder(a.Length);
		List<string> list = new List<string>();
		int num = 0;
		foreach (char c in a)
		{
			if (c == '"')
			{
				num++;
			}
			// An empty piece between two separating commas is kept as an empty string.
			if (c == ',' && num % 2 == 0)
			{
				list.Add(UnquoteItem(stringBuilder.ToString().Trim()));
				stringBuilder.Length = 0;
			}
			else
			{
				stringBuilder.Append(c);
			}
		}
		// A trailing empty piece after the last comma is not added.
		if (stringBuilder.Length > 0)
		{
			list.Add(UnquoteItem(stringBuilder.ToString().Trim()));
		}
		return list;
	}

	/// <summary>
	/// Null, unquoted or two-character-or-shorter text comes back unchanged; otherwise the outer
	/// '"' characters are stripped and the label replacement is undone.
	/// </summary>
	private static string UnquoteItem(string a)
	{
		if (a == null || !StringHelper.StartsWith(a, '"') || !StringHelper.EndsWith(a, '"') || a.Length <= 2)
		{
			return a;
		}
		return a.Substring(1, a.Length - 2).Replace(StringTable.GetLabel(-535822045), StringTable.GetLabel(-535720286));
	}

	/// <summary>
	/// Each mapper pairs every enum member with one StringTable label, and its Parse and Format
	/// methods use the same label for the same member, so formatting then parsing returns the
	/// original member.
	/// </summary>
	internal static class ErrorStyleMapper
	{
		/// <summary>
		/// Matches the text exactly, with case-sensitive string equality; any other text, including
		/// null, throws a SpreadsheetException.
		/// </summary>
		public static DataValidationErrorStyle ParseErrorStyle(string a)
		{
			if (a == StringTable.GetLabel(-535515377))
			{
				return DataValidationErrorStyle.Stop;
			}
			if (a == StringTable.GetLabel(-535515334))
			{
				return DataValidationErrorStyle.Warning;
			}
			if (a == StringTable.GetLabel(-535515352))
			{
				return DataValidationErrorStyle.Information;
			}
			throw new SpreadsheetException(StringTable.GetLabel(-535515302));
		}

		/// <summary>
		/// A value outside the three listed members throws instead of producing text.
		/// </summary>
		public static string FormatErrorStyle(DataValidationErrorStyle a)
		{
			switch (a)
			{
			case DataValidationErrorStyle.Stop:
				return StringTable.GetLabel(-535515377);
			case DataValidationErrorStyle.Warning:
				return StringTable.GetLabel(-535515334);
			case DataValidationErrorStyle.Information:
				return StringTable.GetLabel(-535515352);
			default:
				throw new SpreadsheetException(StringTable.GetLabel(-535515275));
			}
		}
	}

	/// <summary>
	/// Covers eight validation types, None and Custom included; unmatched text or values throw a
	/// SpreadsheetException.
	/// </summary>
	internal static class ValidationTypeMapper
	{
		public static DataValidationType ParseValidationType(string a)
		{
			if (a == StringTable.GetLabel(-535672395))
			{
				return DataValidationType.None;
			}
			if (a == StringTable.GetLabel(-535514800))
			{
				return DataValidationType.WholeNumber;
			}
			if (a == StringTable.GetLabel(-535366721))
			{
				return DataValidationType.Decimal;
			}
			if (a == StringTable.GetLabel(-535785936))
			{
				return DataValidationType.List;
			}
			if (a == StringTable.GetLabel(-535514838))
			{
				return DataValidationType.Date;
			}
			if (a == StringTable.GetLabel(-535514843))
			{
				return DataValidationType.Time;
			}
			if (a == StringTable.GetLabel(-535791655))
			{
				return DataValidationType.TextLength;
			}
			if (a == StringTable.GetLabel(-535543104))
			{
				return DataValidationType.Custom;
			}
			throw new SpreadsheetException(StringTable.GetLabel(-535514804));
		}

		public static string FormatValidationType(DataValidationType a)
		{
			switch (a)
			{
			case DataValidationType.None:
				return StringTable.GetLabel(-535672395);
			case DataValidationType.WholeNumber:
				return StringTable.GetLabel(-535514800);
			case DataValidationType.Decimal:
				return StringTable.GetLabel(-535366721);
			case DataValidationType.List:
				return StringTable.GetLabel(-535785936);
			case DataValidationType.Date:
				return StringTable.GetLabel(-535514838);
			case DataValidationType.Time:
				return StringTable.GetLabel(-535514843);
			case DataValidationType.TextLength:
				return StringTable.GetLabel(-535791655);
			case DataValidationType.Custom:
				return StringTable.GetLabel(-535543104);
			default:
				throw new SpreadsheetException(StringTable.GetLabel(-535514784));
			}
		}
	}

	/// <summary>
	/// Maps the eight comparison operators; unknown text or unlisted values throw a
	/// SpreadsheetException.
	/// </summary>
	internal static class OperatorMapper
	{
		public static DataValidationOperator ParseOperator(string a)
		{
			if (a == StringTable.GetLabel(-535517188))
			{
				return DataValidationOperator.Between;
			}
			if (a == StringTable.GetLabel(-535515532))
			{
				return DataValidationOperator.NotBetween;
			}
			if (a == StringTable.GetLabel(-535600272))
			{
				return DataValidationOperator.Equal;
			}
			if (a == StringTable.GetLabel(-535515547))
			{
				return DataValidationOperator.NotEqual;
			}
			if (a == StringTable.GetLabel(-535514732))
			{
				return DataValidationOperator.LessThan;
			}
			if (a == StringTable.GetLabel(-535514749))
			{
				return DataValidationOperator.LessThanOrEqual;
			}
			if (a == StringTable.GetLabel(-535514711))
			{
				return DataValidationOperator.GreaterThan;
			}
			if (a == StringTable.GetLabel(-535514661))
			{
				return DataValidationOperator.GreaterThanOrEqual;
			}
			throw new SpreadsheetException(StringTable.GetLabel(-535514684));
		}

		public static string FormatOperator(DataValidationOperator a)
		{
			switch (a)
			{
			case DataValidationOperator.Between:
				return StringTable.GetLabel(-535517188);
			case DataValidationOperator.NotBetween:
				return StringTable.GetLabel(-535515532);
			case DataValidationOperator.Equal:
				return StringTable.GetLabel(-535600272);
			case DataValidationOperator.NotEqual:
				return StringTable.GetLabel(-535515547);
			case DataValidationOperator.LessThan:
				return StringTable.GetLabel(-535514732);
			case DataValidationOperator.LessThanOrEqual:
				return StringTable.GetLabel(-535514749);
			case DataValidationOperator.GreaterThan:
				return StringTable.GetLabel(-535514711);
			case DataValidationOperator.GreaterThanOrEqual:
				return StringTable.GetLabel(-535514661);
			default:
				throw new SpreadsheetException(StringTable.GetLabel(-535514852));
			}
		}
	}

	/// <summary>
	/// Maps eleven input-method modes; text or values outside them throw a SpreadsheetException.
	/// </summary>
	internal static class ImeModeMapper
	{
		public static DataValidation.ImeModeType ParseImeMode(string a)
		{
			if (a == StringTable.GetLabel(-535515514))
			{
				return DataValidation.ImeModeType.NoControl;
			}
			if (a == StringTable.GetLabel(-535566353))
			{
				return DataValidation.ImeModeType.Off;
			}
			if (a == StringTable.GetLabel(-535564293))
			{
				return DataValidation.ImeModeType.On;
			}
			if (a == StringTable.GetLabel(-535799452))
			{
				return DataValidation.ImeModeType.Disabled;
			}
			if (a == StringTable.GetLabel(-535367573))
			{
				return DataValidation.ImeModeType.Hiragana;
			}
			if (a == StringTable.GetLabel(-535515434))
			{
				return DataValidation.ImeModeType.FullKatakana;
			}
			if (a == StringTable.GetLabel(-535515399))
			{
				return DataValidation.ImeModeType.HalfKatakana;
			}
			if (a == StringTable.GetLabel(-535515466))
			{
				return DataValidation.ImeModeType.FullAlpha;
			}
			if (a == StringTable.GetLabel(-535515482))
			{
				return DataValidation.ImeModeType.HalfAlpha;
			}
			if (a == StringTable.GetLabel(-535515412))
			{
				return DataValidation.ImeModeType.FullHangul;
			}
			if (a == StringTable.GetLabel(-535515619))
			{
				return DataValidation.ImeModeType.HalfHangul;
			}
			throw new SpreadsheetException(StringTable.GetLabel(-535515634));
		}

		public static string FormatImeMode(DataValidation.ImeModeType a)
		{
			switch (a)
			{
			case DataValidation.ImeModeType.NoControl:
				return StringTable.GetLabel(-535515514);
			case DataValidation.ImeModeType.Off:
				return StringTable.GetLabel(-535566353);
			case DataValidation.ImeModeType.On:
				return StringTable.GetLabel(-535564293);
			case DataValidation.ImeModeType.Disabled:
				return StringTable.GetLabel(-535799452);
			case DataValidation.ImeModeType.Hiragana:
				return StringTable.GetLabel(-535367573);
			case DataValidation.ImeModeType.FullKatakana:
				return StringTable.GetLabel(-535515434);
			case DataValidation.ImeModeType.HalfKatakana:
				return StringTable.GetLabel(-535515399);
			case DataValidation.ImeModeType.FullAlpha:
				return StringTable.GetLabel(-535515466);
			case DataValidation.ImeModeType.HalfAlpha:
				return StringTable.GetLabel(-535515482);
			case DataValidation.ImeModeType.FullHangul:
				return StringTable.GetLabel(-535515412);
			case DataValidation.ImeModeType.HalfHangul:
				return StringTable.GetLabel(-535515619);
			default:
				throw new SpreadsheetException(StringTable.GetLabel(-535515610));
			}
		}
	}
}
