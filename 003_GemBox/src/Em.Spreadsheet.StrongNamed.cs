/*
 * Holds helpers for a spreadsheet library: conversions between graphics types, color and
 * color-space helpers, binary and WMF record handling, merged-cell bookkeeping, formula functions
 * and preset shape path building. The types mostly stand alone; the shared pieces are the
 * GraphicsExtensions converter table, reached through GetColorSpaceConverter, and value equality
 * built on HashBuilder. MergedRangeRegistry is the main stateful part: MergeRange registers a
 * range, copies the first cell's content into it and marks every cell, while UnmergeRange undoes
 * this by writing the content back to the first cell. Shape builders read parameters, apply them
 * over loaded adjust values and then emit sorted path geometries.
 */
using System.Linq;

internal static class GraphicsExtensions
{
	
	/// <summary>
	/// Indexed by the integer value of ColorSpaceKind, so the slot order must match that enum. Slot
	/// 1 is null, so GetColorSpaceConverter returns null for the kind at that value. Slots 4 and 5
	/// share the Lab converter.
	/// </summary>
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly ColorSpaceConverter[] converters = new ColorSpaceConverter[]
	{
		ColorSpaceConverter.GetGray(),
		null,
		ColorSpaceConverter.GetRgb(),
		ColorSpaceConverter.GetCmyk(),
		ColorSpaceConverter.GetLab(),
		ColorSpaceConverter.GetLab()
	};

	
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	internal static FillRule3 ToFillRule(this FillRule2 fillRule)
	{
		// Works only when both enums hold their two members at values 0 and 1 in opposite order;
		// it maps 0 to 1 and 1 to 0, and any other value falls outside that range.
		return (FillRule3)(1 - (int)fillRule);
	}

	
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	internal static ColorValue ToPointF(this global::System.Numerics.Vector2 point)
	{
		return new ColorValue(point.X, point.Y);
	}

	
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	internal static NonNegativeSize ToRectangle(this ImageSize size)
	{
		return new NonNegativeSize(size.GetWidth(), size.GetHeight());
	}

	
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	internal static BoundingRect ToRectangleBounds(this ClipRegion region)
	{
		return new BoundingRect(region.GetX(), region.GetY(), region.GetWidth(), region.GetHeight());
	}

	
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	internal static BoundingRect ToOffsetBounds(this ClipRegion region, ColorValue origin)
	{
		// Flips the vertical axis around the origin: top 10, height 20 and origin Y 100 give a
		// bottom-left Y of 100 - 30 = 70, and X is just shifted by origin X.
		return new BoundingRect(region.GetLeft() + origin.GetX(), origin.GetY() - (region.GetTop() + region.GetHeight()), region.GetWidth(), region.GetHeight());
	}

	
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	internal static AffineTransform ToMatrixRecord(this in global::System.Numerics.Matrix3x2 matrix)
	{
		// Keeps the Matrix3x2 layout: the four linear terms first, then the translation M31/M32.
		return new AffineTransform(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.M31, matrix.M32);
	}

	
	internal static FillRule2 ToFillMode(this FillRule3 fillRule)
	{
		// Any value other than EvenOdd, including unnamed ones, becomes nonzero winding.
		if (fillRule != FillRule3.EvenOdd)
		{
			return FillRule2.NonzeroWindingNumber;
		}

		return FillRule2.EvenOdd;
	}

	
	internal static global::System.Collections.Generic.List<ClosedPath> ToClosedPaths(this PathGeometry geometry)
	{
		global::System.Collections.Generic.List<ClosedPath> list = new global::System.Collections.Generic.List<ClosedPath>();
		// The walker appends each closed subpath it finds to the list, using the geometry's own
		// fill rule.
		new PathWalker(PathWalker.Settings.Default, list).Reset().SetFillRule(geometry.GetFillRule()).Walk(geometry);
		list.ForEach(delegate(ClosedPath path)
		{
			// Each returned path has its Owner cleared, so callers get paths with no owner.
			path.Owner = null;
		});
		return list;
	}

	
	internal static MatrixSpec ToColorIntent(this RenderingIntent intent)
	{
		switch (intent)
		{
		case RenderingIntent.Perceptual:
			return new MatrixSpec(RenderingIntentKind.Perceptual);
		case RenderingIntent.RelativeColorimetric:
			return new MatrixSpec(RenderingIntentKind.RelativeColorimetric);
		case RenderingIntent.Saturation:
			return new MatrixSpec(RenderingIntentKind.Saturation);
		case RenderingIntent.AbsoluteColorimetric:
			return new MatrixSpec(RenderingIntentKind.AbsoluteColorimetric);
		default:
			// An unrecognised intent gives a default MatrixSpec rather than throwing.
			return default(MatrixSpec);
		}
	}

	
	internal static RenderingIntent? ToNullableRenderingIntent(this MatrixSpec? spec)
	{
		// A missing spec and an intent kind outside the four known ones both map to null.
		if (spec == null)
		{
			return null;
		}

		switch (spec.GetValueOrDefault().GetIntent())
		{
		case RenderingIntentKind.AbsoluteColorimetric:
			return RenderingIntent.AbsoluteColorimetric;
		case RenderingIntentKind.RelativeColorimetric:
			return RenderingIntent.RelativeColorimetric;
		case RenderingIntentKind.Saturation:
			return RenderingIntent.Saturation;
		case RenderingIntentKind.Perceptual:
			return RenderingIntent.Perceptual;
		default:
			return null;
		}
	}

	
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	internal static ColorSpaceConverter GetColorSpaceConverter(this ColorSpaceKind kind)
	{
		return converters[(int)kind];
	}

	
	internal static DoubleVector ToColorSpaceValue(this Brush3 brush)
	{
		// Only Gray, RGB and CMYK have component types here, reading 1, 3 or 4 brush components;
		// every other kind yields null.
		switch (brush.GetColorSpace().GetKind())
		{
		case ColorSpaceKind.Gray:
			return new GraySpaceValue(brush[0]);
		case ColorSpaceKind.Rgb:
			return new Vector3Value2(brush[0], brush[1], brush[2]);
		case ColorSpaceKind.Cmyk:
			return new QuadrupleValue(brush[0], brush[1], brush[2], brush[3]);
		default:
			return null;
		}
	}

	
	internal static ColorValue2 ToColorWithProfile(this Brush3 brush, out Value2 profile)
	{
		// A brush that already holds a DoubleVector keeps that value, and its color context
		// supplies the profile.
		if (brush.TryGetValue<DoubleVector>(out var value))
		{
			profile = value.Context?.GetProfile() ?? DefaultBlendSource.Default;
			// A non-default profile means the value is a ProfiledColor wrapper, so it is unwrapped
			// to the plain components before pairing with the space's converter.
			if ((object)profile != DefaultBlendSource.Default)
			{
				value = ((ProfiledColor)value).ToBaseValue();
			}

			return new ColorValue2(GetColorSpaceConverter(brush.GetColorSpace().GetKind()), value);
		}

		// Without a stored vector the components are read straight from the brush and no profile
		// applies; unsupported spaces give a default color.
		profile = DefaultBlendSource.Default;
		switch (brush.GetColorSpace().GetKind())
		{
		case ColorSpaceKind.Gray:
			return ColorValue2.FromGray(brush[0]);
		case ColorSpaceKind.Rgb:
			return ColorValue2.FromRgb(brush[0], brush[1], brush[2]);
		case ColorSpaceKind.Cmyk:
			return ColorValue2.FromCmyk(brush[0], brush[1], brush[2], brush[3]);
		default:
			return default(ColorValue2);
		}
	}

	
	internal static FontDescriptor2 ScaleVector(this DashPattern pattern, double scale)
	{
		// An empty pattern returns the shared empty instance and allocates nothing.
		if (pattern.IsEmpty())
		{
			return EmptyVector.Instance;
		}

		double[] array = new double[pattern.GetCount()];
		for (int i = 0; i < array.Length; i++)
		{
			// Dash lengths and the phase scale together: [3, 1] with phase 2 at scale 0.5 becomes
			// [1.5, 0.5] with phase 1.
			array[i] = pattern[i] * scale;
		}

		return new FontDescriptor2(array, pattern.GetPhase() * scale);
	}
}
internal sealed class UnknownFormControl : global::GemBox.Spreadsheet.Drawing.ExcelFormControl
{
	
	/// <summary>
	/// Always Unknown; the field is never reassigned.
	/// </summary>
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly global::GemBox.Spreadsheet.Drawing.FormControlType formControlType = global::GemBox.Spreadsheet.Drawing.FormControlType.Unknown;

	
	public override global::GemBox.Spreadsheet.Drawing.FormControlType FormControlType => formControlType;
}
internal sealed class FourByteRecord : RecordBase5
{
	
	private byte firstByte;

	private byte secondByte;

	private byte thirdByte;

	private byte fourthByte;

	/// <summary>
	/// Reads exactly four bytes in field order; WriteTo writes them back in the same order, so a
	/// read and a write reproduce the input bytes.
	/// </summary>
	public FourByteRecord(BinaryRecordReader reader)
	{
		SetFirstByte(reader.ReadByte());
		SetSecondByte(reader.ReadByte());
		SetThirdByte(reader.ReadByte());
		SetFourthByte(reader.ReadByte());
	}

	/// <summary>
	/// Leaves all four bytes at zero.
	/// </summary>
	public FourByteRecord()
	{
	}

	public byte GetFirstByte()
	{
		return firstByte;
	}

	public void SetFirstByte(byte value)
	{
		firstByte = value;
	}

	public byte GetSecondByte()
	{
		return secondByte;
	}

	public void SetSecondByte(byte value)
	{
		secondByte = value;
	}

	public byte GetThirdByte()
	{
		return thirdByte;
	}

	public void SetThirdByte(byte value)
	{
		thirdByte = value;
	}

	public byte GetFourthByte()
	{
		return fourthByte;
	}

	public void SetFourthByte(byte value)
	{
		fourthByte = value;
	}

	public override void WriteTo(BinaryBitWriter writer)
	{
		writer.Write(GetFirstByte());
		writer.Write(GetSecondByte());
		writer.Write(GetThirdByte());
		writer.Write(GetFourthByte());
	}
}
/// <summary>
/// Value-object base that routes untyped equality, hashing and copying to typed members that
/// subclasses implement. EqualsCore must compare the same state that PopulateHashState feeds, or
/// equal objects could hash differently.
/// </summary>
internal abstract class EquatableBase<T> : ValueObject, global::System.IEquatable<T> where T : EquatableBase<T>
{
	
	public abstract T Copy2();

	
	protected abstract bool EqualsCore(T other);

	
	protected abstract void PopulateHashState(ref HashBuilder hash);

	public sealed override ValueObject Copy()
	{
		return Copy2();
	}

	public bool Equals(T other)
	{
		// Null and same-reference checks run first, so EqualsCore only ever sees a distinct
		// non-null instance.
		if ((object)other == null)
		{
			return false;
		}

		if ((object)this == other)
		{
			return true;
		}

		return EqualsCore(other);
	}

	protected sealed override bool EqualsCore(global::System.Object obj)
	{
		// Objects of any other type become null through the as-cast and compare unequal.
		return Equals(obj as T);
	}

	protected sealed override int ComputeHash()
	{
		HashBuilder hash = default(HashBuilder);
		PopulateHashState(ref hash);
		return hash.ToHashCode();
	}
}
internal sealed class MergedRangeRegistry
{
	
	/// <summary>
	/// Keyed by reference, so two range objects covering the same cells are separate entries, while
	/// adding the same instance twice makes Dictionary.Add throw.
	/// </summary>
	private global::System.Collections.Generic.Dictionary<CellValueRange, CellValueRange> ranges = new global::System.Collections.Generic.Dictionary<CellValueRange, CellValueRange>((global::System.Collections.Generic.IEqualityComparer<CellValueRange>)ReferenceComparer<CellValueRange>.Instance);

	
	public global::System.Collections.Generic.ICollection<CellValueRange> Ranges()
	{
		return ranges.Values;
	}

	
	internal void AddRange(CellValueRange range)
	{
		ranges.Add(range, range);
	}

	
	internal void MergeRange(CellValueRange range, bool applyStyle)
	{
		// Overlapping an existing merge is rejected before anything changes.
		if (range.IsAnyCellMerged)
		{
			throw new global::System.ArgumentException(StringTable.GetLabel(-535099563));
		}

		if (applyStyle)
		{
			ApplyFirstValueStyle(range, false);
		}

		// The range is registered and given the cell contents before any cell points at it.
		AddRange(range);
		CopyCellProperties(range);
		global::GemBox.Spreadsheet.CellRange cellRange = range;
		// A range covering every row down to index 1048575 is cut to the rows that exist, so only
		// existing rows are visited when the cells are marked.
		if (cellRange.FirstRowIndex == 0 && cellRange.LastRowIndex == 1048575)
		{
			cellRange = cellRange.Parent.Cells.GetSubrangeAbsolute(cellRange.FirstRowIndex, cellRange.FirstColumnIndex, cellRange.Parent.Rows.Count - 1, cellRange.LastColumnIndex);
		}

		foreach (global::GemBox.Spreadsheet.ExcelCell item in cellRange)
		{
			item.SetMergedRange(range);
		}
	}

	
	internal void CopyCellProperties(global::GemBox.Spreadsheet.CellRange range)
	{
		bool flag = false;
		global::GemBox.Spreadsheet.ExcelComment excelComment = null;
		bool flag2 = false;
		// Clamps the last row to the sheet's existing rows, but never above the first row: with 10
		// rows, rows 5..1048575 scan rows 5..9, while rows 20..30 scan only row 20.
		int num = global::System.Math.Min(range.Parent.Rows.Count - 1, range.LastRowIndex);
		num = global::System.Math.Max(range.FirstRowIndex, num);
		foreach (global::GemBox.Spreadsheet.ExcelCell cell in range.Parent.Cells.GetSubrangeAbsolute(range.FirstRowIndex, range.FirstColumnIndex, num, range.LastColumnIndex))
		{
			// The first cell visited is the top-left one, and its comment is kept as the only
			// comment the range can receive.
			if (!flag)
			{
				if (cell.HasComment())
				{
					excelComment = cell.Comment;
				}

				flag = true;
			}

			// Once a cell supplied a stored value, comment or hyperlink, the remaining cells are
			// skipped.
			if (flag2)
			{
				continue;
			}

			if (cell.StoredValue != null)
			{
				range.StoredValue = cell.StoredValue;
				flag2 = true;
			}

			if (cell.RichValue != null)
			{
				range.RichValue = cell.RichValue;
			}

			if (cell.HasComment())
			{
				// A comment on a later cell only stops the scan; the range gets the first cell's
				// comment, if that cell had one.
				if (excelComment != null)
				{
					range.Comment = excelComment;
				}

				flag2 = true;
			}

			if (cell.HasHyperlink())
			{
				range.Hyperlink = cell.Hyperlink;
				flag2 = true;
			}
		}
	}

	
	private static global::GemBox.Spreadsheet.ExcelCell ApplyFirstValueStyle(CellValueRange range, bool centerAlign)
	{
		global::GemBox.Spreadsheet.ExcelCell excelCell = null;
		object obj = null;
		// Finds the first cell with a non-null value; its style, or a fresh target when no cell
		// has a value, becomes the style of the whole range.
		foreach (global::GemBox.Spreadsheet.ExcelCell item in range.GetCells())
		{
			if (item.Value != null)
			{
				excelCell = item;
				obj = item.StoredValue;
				break;
			}
		}

		ICellTarget cellTarget = ((excelCell != null) ? excelCell.GetStyleTarget() : range.GetStyleOwner().CreateStyleTarget());
		if (centerAlign)
		{
			cellTarget.Modify((CellAlignment alignment) =>
			{
				alignment.SetHorizontalAlignment((global::GemBox.Spreadsheet.HorizontalAlignmentStyle?)global::GemBox.Spreadsheet.HorizontalAlignmentStyle.Center);
			});
		}

		// The style element is registered with the owner and the returned entry is set as the
		// range's style.
		range.GetStyleOwner().SetStyle(range.GetStyleOwner().Register(cellTarget.GetElement()));
		if (excelCell != null)
		{
			// The saved stored value is written back onto the source cell after the range style is
			// set.
			excelCell.StoredValue = obj;
		}

		return excelCell;
	}

	
	internal void UnmergeRange(CellValueRange range)
	{
		if (range == null)
		{
			return;
		}

		// Removal goes by reference, so only this exact instance is unregistered.
		ranges.Remove(range);
		bool flag = false;
		foreach (global::GemBox.Spreadsheet.ExcelCell item in range)
		{
			item.ClearMergedRange();
			// Only the first cell gets back the merged value, comment and hyperlink; the other
			// cells just lose their merge link.
			if (!flag)
			{
				item.StoredValue = range.StoredValue;
				if (range.Comment.Exists)
				{
					item.Comment = range.Comment;
				}

				if (range.Hyperlink.Exists)
				{
					item.Hyperlink = range.Hyperlink;
				}

				flag = true;
			}
		}

		// After the content moves to the first cell, the range's own comment and hyperlink are
		// cleared.
		if (range.Comment.Exists)
		{
			range.Comment = null;
		}

		if (range.Hyperlink.Exists)
		{
			range.Hyperlink = null;
		}
	}

	
	internal global::GemBox.Spreadsheet.CellRange FindContainingRange(global::GemBox.Spreadsheet.CellRange range)
	{
		// Linear scan that returns the first registered range containing the argument, in
		// dictionary enumeration order, or null.
		foreach (global::GemBox.Spreadsheet.CellRange item in Ranges())
		{
			if (item.ContainsRange(range))
			{
				return item;
			}
		}

		return null;
	}

	internal void Clear()
	{
		ranges.Clear();
	}
}
internal struct NormalizedName : global::System.IEquatable<NormalizedName>
{
	
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly bool isNormalized;

	
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly global::System.String text;

	public NormalizedName(bool isNormalized, global::System.String text)
	{
		this.isNormalized = isNormalized;
		this.text = text;
	}

	
	public readonly bool IsNormalized()
	{
		return isNormalized;
	}

	
	public readonly global::System.String GetText()
	{
		return text;
	}

	
	public static NormalizedName CreateNormalized(global::System.String text)
	{
		return new NormalizedName(true, NameNormalizer.Normalize(text));
	}

	
	public static NormalizedName CreateRaw(global::System.String text)
	{
		return new NormalizedName(false, text);
	}

	
	/// <summary>
	/// A normalized name never equals a raw one, even with the same text; text compares ordinal and
	/// case-insensitive.
	/// </summary>
	public bool Equals(NormalizedName other)
	{
		if (IsNormalized() == other.IsNormalized())
		{
			return global::System.StringComparer.OrdinalIgnoreCase.Equals(GetText(), other.GetText());
		}

		return false;
	}

	
	public override bool Equals(global::System.Object obj)
	{
		if (obj is NormalizedName)
		{
			NormalizedName other = (NormalizedName)obj;
			return Equals(other);
		}

		return false;
	}

	
	public override int GetHashCode()
	{
		// Upper-casing the text before hashing keeps the hash consistent with the case-insensitive
		// equality.
		return HashBuilder.Combine<int, int>(IsNormalized().GetHashCode(), GetText().ToUpperInvariant().GetHashCode());
	}

	
	public override global::System.String ToString()
	{
		return (IsNormalized() ? StringTable.GetLabel(-535460632) : StringTable.GetLabel(-535460840)) + StringTable.GetLabel(-535634496) + GetText();
	}
}
internal sealed class ColorConverter2
{
	
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public DefaultColorSpaces ToCmykVector(in CmykColor color)
	{
		// Computes RGB from CMYK as (1 - C, 1 - M, 1 - Y) times (1 - K): cyan 1, magenta 0, yellow
		// 0, black 0.5 gives (0, 0.5, 0.5).
		return new DefaultColorSpaces((global::System.Numerics.Vector3.One - new global::System.Numerics.Vector3(color.Cyan, color.Magenta, color.Yellow)) * (global::System.Numerics.Vector3.One - new global::System.Numerics.Vector3(color.Black)));
	}

	
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public CmykColor ToRgbVector(in DefaultColorSpaces color)
	{
		global::System.Numerics.Vector3 vector = global::System.Numerics.Vector3.One - color.ToVector3();
		// Black is the smallest of the inverted channels: RGB (0, 0.5, 0.5) inverts to (1, 0.5,
		// 0.5), so K is 0.5.
		global::System.Numerics.Vector3 vector2 = new global::System.Numerics.Vector3(global::System.MathF.Min(vector.X, global::System.MathF.Min(vector.Y, vector.Z)));
		// Pure black is handled apart because 1 - K would be zero in the division below.
		if (global::System.MathF.Abs(vector2.X - 1f) < ColorTolerance.Epsilon)
		{
			return new CmykColor(0f, 0f, 0f, 1f);
		}

		// Removes black and rescales: ((1, 0.5, 0.5) - 0.5) / 0.5 gives C 1, M 0, Y 0, the inverse
		// of ToCmykVector.
		vector = (vector - vector2) / (global::System.Numerics.Vector3.One - vector2);
		return new CmykColor(vector.X, vector.Y, vector.Z, vector2.X);
	}
}
internal sealed class SineFunction : MathFunctionBase
{
	public override double Evaluate(double value)
	{
		return global::System.Math.Sin(value);
	}
}
internal sealed class AverageFunction3 : ArrayFunctionBase
{
	protected internal override double Evaluate(double[] values)
	{
		// An empty argument list raises a divide-by-zero error instead of averaging nothing.
		if (values.Length < 1)
		{
			throw new CodedException(ErrorValue.DivideByZero);
		}

		return MathFunctions2.Average(values);
	}
}
internal sealed class DateSerialFunction : TripleArgFunction
{
	private DateSerialFunction()
	{
	}

	
	/// <summary>
	/// The constructor is private, so this shared instance is the only one.
	/// </summary>
	public static CalcFunctionBase Instance = new DateSerialFunction();

	
	public override Expression Evaluate(int row, int column, Expression year, Expression month, Expression day)
	{
		double result;
		try
		{
			double yearValue = FormulaFunction.EvaluateChecked(year, row, column);
			double monthValue = FormulaFunction.EvaluateChecked(month, row, column);
			double dayValue = FormulaFunction.EvaluateChecked(day, row, column);
			// Month and day are truncated to integers, and the year first goes through
			// NormalizeYear.
			result = ComputeSerialDate(NormalizeYear(yearValue), (int)monthValue, (int)dayValue);
			FormulaFunction.EnsureFinite(result);
		}
		catch (CodedException exception)
		{
			// Evaluation errors come back as an error value instead of propagating.
			return exception.Error();
		}

		return new NumberValue(result);
	}

	
	public double ComputeSerialDate(int year, int month, int day)
	{
		// NormalizeYear maps every negative year to -1, which ends here as an invalid-number
		// error.
		if (year < 0)
		{
			throw new CodedException(ErrorValue.InvalidNumber);
		}

		// Non-positive months borrow from the year: month 0 of 2000 is December 1999, and month
		// -11 is January 1999.
		while (month <= 0)
		{
			year--;
			month += 12;
		}

		// Reproduces Excel's treatment of 1900 as a leap year: 29 February 1900 is serial 60, a
		// day that is not a real calendar date.
		if (year == 1900 && month == 2 && day == 29)
		{
			return 60.0;
		}

		int num = day;
		// In 1900 a January day of 60 or more, or a February day of 30 or more, is lowered by one
		// before conversion, so 30 February 1900 is passed on as day 29.
		if (year == 1900 && ((month == 1 && num >= 60) || (month == 2 && num >= 30)))
		{
			num--;
		}

		return DateValueHelper.ToSerialDate(year, month, num, 0, 0, 0, false);
	}

	
	private int NormalizeYear(double value)
	{
		// Truncates toward zero, so 99.7 becomes 99.
		int num = (int)value;
		if (num < 0)
		{
			return -1;
		}

		if (num >= 1900)
		{
			return num;
		}

		// Years below 1900 are offsets from 1900: 99 becomes 1999 and 1899 becomes 3799.
		return 1900 + num;
	}
}
internal abstract class DataConverterBase
{
	
	private readonly FunctionTable owner;

	private readonly global::System.Globalization.CultureInfo culture;

	
	public abstract bool SupportsReading();

	
	public abstract bool SupportsWriting();

	public DataConverterBase(FunctionTable owner, global::System.Globalization.CultureInfo culture)
	{
		// Both the owner and the culture are required, so the getters never return null.
		this.owner = owner ?? throw new global::System.ArgumentNullException(StringTable.GetLabel(-535786107));
		this.culture = culture ?? throw new global::System.ArgumentNullException(StringTable.GetLabel(-535786064));
	}

	
	public FunctionTable GetOwner()
	{
		return owner;
	}

	
	public global::System.Globalization.CultureInfo GetCulture()
	{
		return culture;
	}

	
	public virtual double DateTimeToDouble(global::System.DateTime value)
	{
		// Uses OLE Automation dates, which count days from 30 December 1899.
		return value.ToOADate();
	}

	
	public virtual global::System.DateTime DoubleToDateTime(double value)
	{
		return global::System.DateTime.FromOADate(value);
	}

	
	/// <summary>
	/// By default no argument has a value; converters that read data override this.
	/// </summary>
	public virtual bool TryGetValue(Argument argument, out object value)
	{
		value = null;
		return false;
	}

	
	public virtual void SetValue(Argument argument, object value)
	{
	}

	public virtual void Reset()
	{
	}

	
	public virtual object ChangeValueType(object value, global::System.Type type)
	{
		// Conversion goes through IConvertible with this converter's culture, so number and date
		// text is parsed by that culture's rules.
		return global::System.Convert.ChangeType(value, type, GetCulture());
	}
}
internal sealed class WmfRecordRegistry
{
	
	private static global::System.Collections.Generic.Dictionary<WmfRecordType, global::System.Type> recordTypes;

	static WmfRecordRegistry()
	{
		recordTypes = new global::System.Collections.Generic.Dictionary<WmfRecordType, global::System.Type>();
		// Scans every type in this assembly once and keeps serializable ones marked with a WMF
		// record attribute; a later type with the same record type replaces an earlier one.
		foreach (global::System.Type type in AssemblyTypes.GetTypes(typeof(WmfRecordRegistry).Assembly))
		{
			if (!typeof(IBinarySerializable).IsAssignableFrom(type))
			{
				continue;
			}

			if (global::System.Attribute.GetCustomAttribute(type, typeof(global::External.Wmf.WmfRecordAttribute)) is global::External.Wmf.WmfRecordAttribute recordAttribute)
			{
				recordTypes[recordAttribute.Type] = type;
			}
		}
	}

	
	internal static IBinarySerializable CreateRecord(WmfRecordType recordType)
	{
		if (!recordTypes.TryGetValue(recordType, out var value))
		{
			return null;
		}

		// Needs a public parameterless constructor on the registered type; unknown record types
		// return null instead.
		return (IBinarySerializable)global::System.Activator.CreateInstance(value);
	}

	
	public static global::System.Text.Encoding GetAnsiEncoding()
	{
		// Windows code page 1252.
		return global::System.Text.Encoding.GetEncoding(1252);
	}

	
	public static WmfParser CreateDefaultMetafile()
	{
		WmfParser parser = new WmfParser();
		// The list is emptied first, so the result holds only the records added below.
		parser.Records().Clear();
		global::System.Collections.Generic.List<IBinarySerializable> list = parser.Records();
		MetafileHeader header = new MetafileHeader();
		header.SetMetafileType(MetafileKind.MEMORYMETAFILE);
		header.SetHeaderSize(9);
		header.SetVersion(768);
		header.SetFileSize(54u);
		header.SetObjectCount(2);
		header.SetMaxRecordSize(12u);
		header.SetMemberCount(0);
		list.Add(header);
		global::System.Collections.Generic.List<IBinarySerializable> list2 = parser.Records();
		CreatePenIndirectRecord pen = new CreatePenIndirectRecord();
		pen.SetPenStyle(ItemKind.PS_DASHDOTDOT);
		pen.SetPenWidth(new global::System.Numerics.Vector2(0f, 0f));
		pen.SetPenColor(new Brush3(byte.MaxValue, (byte)0, (byte)0, (byte)0));
		list2.Add(pen);
		global::System.Collections.Generic.List<IBinarySerializable> list3 = parser.Records();
		SelectObjectRecord selectPen = new SelectObjectRecord();
		// Object index 0 picks the pen created just before, as WMF numbers objects by creation
		// order.
		selectPen.SetObjectIndex(0);
		list3.Add(selectPen);
		global::System.Collections.Generic.List<IBinarySerializable> list4 = parser.Records();
		CreateBrushIndirectRecord brush = new CreateBrushIndirectRecord();
		brush.SetBrushStyle(BrushStyle.BS_HATCHED);
		brush.SetColor(new Brush3(byte.MaxValue, byte.MaxValue, (byte)0, byte.MaxValue));
		brush.SetHatch(HatchStyle.HS_CROSS);
		list4.Add(brush);
		global::System.Collections.Generic.List<IBinarySerializable> list5 = parser.Records();
		SelectObjectRecord selectBrush = new SelectObjectRecord();
		// Index 1 picks the brush, the second object created.
		selectBrush.SetObjectIndex(1);
		list5.Add(selectBrush);
		global::System.Collections.Generic.List<IBinarySerializable> list6 = parser.Records();
		RectangleRecord rectangle = new RectangleRecord();
		rectangle.SetBottom(70);
		rectangle.SetRight(150);
		rectangle.SetTop(0);
		rectangle.SetLeft(0);
		list6.Add(rectangle);
		global::System.Collections.Generic.List<IBinarySerializable> list7 = parser.Records();
		CreateFontIndirectRecord font = new CreateFontIndirectRecord();
		font.SetHeight(12);
		font.SetFaceName(StringTable.GetLabel(-535787456));
		font.SetWidth(10);
		font.SetOrientation(10);
		list7.Add(font);
		// The end-of-file record must come last.
		parser.Records().Add(new EndOfFileRecord());
		return parser;
	}

	
	public static string DescribeBytes(byte[] bytes)
	{
		// Null gets its own text; otherwise the text carries the byte count.
		if (bytes == null)
		{
			return StringTable.GetLabel(-535649525);
		}

		return StringTable.GetLabel(-535787405) + bytes.Length.ToString() + StringTable.GetLabel(-535623915);
	}
}
internal abstract class ShapeBuilderBase
{
	
	private readonly global::System.Collections.Generic.IDictionary<string, double> parameters;

	
	public abstract ClipRegion CalculateBounds(RectangleInfo bounds);

	
	public abstract PathGeometry[] BuildPaths(RectangleInfo bounds);

	
	public abstract ImageSize TransformRectangle(ImageSize size);

	protected ShapeBuilderBase(global::System.Collections.Generic.IDictionary<string, double> parameters)
	{
		this.parameters = parameters;
	}

	
	protected double GetParameter(string name, double defaultValue)
	{
		// A null dictionary and a missing name both fall back to the default.
		if (parameters == null || !parameters.TryGetValue(name, out var value))
		{
			return defaultValue;
		}

		return value;
	}

	
	public virtual bool RequiresClipping()
	{
		return false;
	}

	
	public static PathGeometry[] CreatePolygonPath(global::System.Numerics.Vector2[] points)
	{
		// Builds one closed polygon from every point, filled with the nonzero rule.
		return new PathGeometry[1] {
			new PathGeometry().Begin().SetFillRule(FillRule3.Nonzero).AddPolygon(points, points.Length, true, true).Build()
		};
	}

	
	protected PathGeometry[] BuildPathsWithStyle(RectangleInfo bounds, ShapeKind kind)
	{
		ChartData options = ResourceLoader.LoadResource(kind);
		return BuildPathsWithOptions(bounds, options);
	}

	
	protected AngleLookup CreateContext(RectangleInfo bounds, ChartData options)
	{
		AngleLookup lookup = new AngleLookup(bounds.GetWidth(), bounds.GetHeight());
		// Order matters: the shape's default adjust values are set first, caller parameters then
		// override them, and the guides are applied last, after those overrides.
		lookup.ApplyAll(options.GetAdjustValues());
		if (parameters != null)
		{
			foreach (global::System.Collections.Generic.KeyValuePair<string, double> item in parameters)
			{
				lookup[item.Key] = item.Value;
			}
		}

		lookup.ApplyAll(options.GetGuides());
		return lookup;
	}

	
	protected PathGeometry[] BuildPathsWithOptions(RectangleInfo bounds, ChartData options)
	{
		if (options == null)
		{
			// With no shape definition the shape is just its bounding rectangle.
			return new PathGeometry[1] {
				new PathGeometry().Begin().AddRectangle(new ClipRegion(bounds.GetLeft(), bounds.GetTop(), bounds.GetWidth(), bounds.GetHeight()), true, true).Build()
			};
		}

		AngleLookup context = CreateContext(bounds, options);
		PathItem[] array = options.GetPaths();
		// Each path is placed at the bounds' top-left corner, and the stable sort keeps the
		// definition order among paths with equal keys.
		return global::System.Linq.Enumerable.ToArray(from x in array.OrderBy(GetSortKey)
			select x.CreateGeometry(context, PointFactory.Create(bounds.GetLeft(), bounds.GetTop())));
	}

	
	/// <summary>
	/// Keys run from 0 to 3: a stroke adds 2 and a None blend mode adds 1, so unstroked paths with
	/// a blend mode sort first and stroked ones with none sort last.
	/// </summary>
	private static int GetSortKey(PathItem item)
	{
		int key = 0;
		if (item.HasStroke())
		{
			key += 2;
		}

		if (item.GetBlendMode() == BlendMode2.None)
		{
			key++;
		}

		return key;
	}
}
internal readonly struct ResourceLink : global::System.IEquatable<ResourceLink>
{
	
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly global::System.Uri uri;

	
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly FontStyleSimulation kind;

	public ResourceLink(global::System.Uri uri, FontStyleSimulation kind)
	{
		ArgumentGuard.ThrowIfNull(uri, StringTable.GetLabel(-535394697));
		// Relative URIs are rejected, so every instance holds an absolute URI.
		if (!uri.IsAbsoluteUri)
		{
			throw new global::System.ArgumentException(StringTable.GetLabel(-535757481), StringTable.GetLabel(-535393892));
		}

		this.uri = uri;
		this.kind = kind;
	}

	
	public global::System.Uri GetUri()
	{
		return uri;
	}

	
	public FontStyleSimulation GetKind()
	{
		return kind;
	}

	
	public bool Equals(ResourceLink other)
	{
		if (GetKind() == other.GetKind())
		{
			// Uri equality ignores the fragment, so the fragments are compared separately.
			if (GetUri() == other.GetUri())
			{
				return GetUri().Fragment == other.GetUri().Fragment;
			}

			return false;
		}

		return false;
	}

	
	public override bool Equals(global::System.Object obj)
	{
		if (obj is ResourceLink)
		{
			ResourceLink other = (ResourceLink)obj;
			return Equals(other);
		}

		return false;
	}

	
	public override int GetHashCode()
	{
		int num = GetUri().GetHashCode();
		string fragment = GetUri().Fragment;
		// The fragment is mixed into the hash only when present, which keeps equal links hashing
		// alike.
		if (!global::System.String.IsNullOrEmpty(fragment))
		{
			num = HashCombiner.Mix(num) + fragment.GetHashCode();
		}

		return HashCombiner.Finish(HashCombiner.Mix(num) + (int)GetKind());
	}

	
	internal global::System.Uri SplitFragmentIndex(out int index)
	{
		// The fragment comes without its '#' and must be plain digits with no sign or spaces: "#3"
		// gives index 3 and the URI without a fragment, while "#-1" throws.
		string text = GetUri().GetComponents(global::System.UriComponents.Fragment, global::System.UriFormat.SafeUnescaped);
		if (!global::System.String.IsNullOrEmpty(text))
		{
			if (!global::System.Int32.TryParse(text, global::System.Globalization.NumberStyles.None, global::System.Globalization.CultureInfo.InvariantCulture, out index))
			{
				throw new global::System.ArgumentException(StringTable.GetLabel(-535393897), StringTable.GetLabel(-535361908));
			}

			return new global::System.Uri(GetUri().GetComponents(global::System.UriComponents.Host | global::System.UriComponents.Path | global::System.UriComponents.Port | global::System.UriComponents.Query | global::System.UriComponents.Scheme | global::System.UriComponents.UserInfo, global::System.UriFormat.SafeUnescaped));
		}

		// Without a fragment the index is 0 and the URI is returned unchanged.
		index = 0;
		return GetUri();
	}

	
	public override global::System.String ToString()
	{
		// A null provider formats the URI and kind with the current culture.
		return global::System.String.Format(null, StringTable.GetLabel(-535393836), GetUri(), GetKind());
	}
}
