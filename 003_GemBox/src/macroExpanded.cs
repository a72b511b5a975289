/*
 * Brings together two spreadsheet formula functions, layout and glyph geometry helpers, and binary
 * record writers and readers that share no state with each other. The formula functions evaluate
 * their arguments through FormulaFunction.EvaluateChecked and turn any CodedException into the
 * error value it carries instead of letting it escape. The glyph class works out its spacing and
 * scaling once, when it is constructed. Later it maps glyph-space boxes and decoration lines into
 * output coordinates on demand. The stream writer emits a fixed sequence of length-prefixed chunks
 * whose sizes it knows in advance, and the tile builder reads a header, checks its bounds, then
 * cuts one decoded strip into equal tiles.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using External.Rendering.DocumentObjectModel;

/// <summary>
/// Builds the text of a cell reference from a row number, a column number, an optional
/// absolute/relative mode and an optional sheet name, and returns it as a string token.
/// </summary>
internal sealed class AddressFunction : CalcFunctionBase
{
	public AddressFunction()
	{
	}
	/// <summary>
	/// Accepts two to five arguments and returns the error value directly for any other count.
	/// Errors thrown while evaluating are caught at the end and returned as values.
	/// </summary>
	public Expression BuildAddress(Expression[] arguments, int row, int column)
	{
		if (arguments.Length < 2 || arguments.Length > 5)
		{
			return ErrorValue.umv;
		}
		try
		{
			var rowNumber = (int)FormulaFunction.EvaluateChecked(arguments[0], row, column);
			var columnNumber = (int)FormulaFunction.EvaluateChecked(arguments[1], row, column);
			// A missing or blank third argument defaults to mode 1, which makes both the row and
			// the column absolute.
			int absoluteMode = arguments.Length > 2 && arguments[2] != BlankValue.cgbg ? (int)FormulaFunction.EvaluateChecked(arguments[2], row, column) : 1;
			bool isRowAbsolute, isColumnAbsolute;
			// Modes 1 to 4 select absolute row and column, absolute row only, absolute column
			// only, or neither. Any other number throws and becomes the caught error value. For
			// example, mode 3 gives a relative row with an absolute column.
			switch (absoluteMode)
			{
				case 1:
					{
						isRowAbsolute = true;
						isColumnAbsolute = true;
						break;
					}
				case 2:
					{
						isRowAbsolute = true;
						isColumnAbsolute = false;
						break;
					}
				case 3:
					{
						isRowAbsolute = false;
						isColumnAbsolute = true;
						break;
					}
				case 4:
					{
						isRowAbsolute = false;
						isColumnAbsolute = false;
						break;
					}
				default:
					{
						throw new CodedException(ErrorValue.umv);
					}
			}

			if (arguments.Length > 3)
			{
				var style = ValueConverter3.acfb(arguments[3], row, column);
				if (style != BlankValue.cgbg)
				{
					_ = ValueConverter3.acfj(style, false).Value;
				}
			}

			string sheetName;
			// Only a fifth argument supplies a sheet name. A blank one is treated like an absent
			// one, so no sheet prefix is written.
			if (arguments.Length == 5)
			{
				var sheet = ValueConverter3.acfb(arguments[4], row, column);
				sheetName = sheet == BlankValue.cgbg ? null : ValueConverter3.acfi(sheet);
			}
			else
			{
				sheetName = null;
			}

			// Row and column numbers arrive one-based and are converted to zero-based here, so row
			// 2, column 3 becomes (1, 2).
			var reference = new AreaReference(rowNumber - 1, columnNumber - 1, isRowAbsolute, isColumnAbsolute);
			var builder = new System.Text.StringBuilder(32);
			// When there is a sheet name, RefWriter writes it first, followed by the '!'
			// separator, and the reference text comes after both.
			if (sheetName != null)
			{
				RefWriter.bbzi(builder, sheetName);
				builder.Append('!');
			}

			builder.Append(reference.bbxl());
			var value = new StringPtg(builder.ToString());
			return value;
		}
		catch (CodedException exception)
		{
			var error = exception.Error();
			return error;
		}
	}
}
/// <summary>
/// Computes the Poisson probability of x events for a given mean, either for exactly x or summed
/// over 0 through x.
/// </summary>
internal sealed class PoissonFunction : TripleArgFunction
{
	/// <summary>
	/// Holds 0! through 20!. 20! is the largest factorial that fits in a long, which is why
	/// Factorial and the direct formula in Probability stop at 20.
	/// </summary>
	private long[] factorials = new long[] {1L, 1L, 2L, 6L, 24L, 120L, 720L, 5040L, 40320L, 362880L, 3628800L, 39916800L, 479001600L, 6227020800L, 87178291200L, 1307674368000L, 20922789888000L, 355687428096000L, 6402373705728000L, 121645100408832000L, 2432902008176640000L};
	public PoissonFunction()
	{
	}
	/// <summary>
	/// The case where both values are zero is checked before validation and answered with 1.
	/// </summary>
	private bool IsZeroCase(double x, double mean)
	{
		return x == 0d && mean == 0d;
	}

	/// <summary>
	/// Rejects non-finite values through EnsureFinite and negative values with a CodedException, so
	/// a failing value never produces a false return.
	/// </summary>
	private bool ValidateNonNegative(double value)
	{
		FormulaFunction.EnsureFinite(value);
		if (value < 0d)
		{
			throw new CodedException(ErrorValue.umy);
		}

		return true;
	}

	/// <summary>
	/// For x up to 20 it uses mean^x · e^-mean / x!. For example, x = 2 and mean = 3 give 9 · e^-3
	/// / 2 ≈ 0.224.
	/// </summary>
	private double Probability(int x, double mean)
	{
		// Factorial only covers 0 through 20, so for x above 20 the term is built up step by step.
		if (x > 20)
		{
			// Starting from e^-mean and multiplying by mean/i at each step keeps intermediate
			// values small, whereas mean^x and x! computed separately could overflow for large x.
			double term = System.Math.Exp(-mean);
			for (int i = 1; i <= x; i++)
			{
				term *= mean / i;
			}

			return term;
		}

		return System.Math.Pow(mean, x) * System.Math.Exp(-mean) / Factorial(x);
	}

	/// <summary>
	/// Adds up each single-point probability from 0 through x and computes every term from scratch.
	/// For x above 20 each term runs its own loop, so the work grows roughly with the square of x.
	/// </summary>
	private double CumulativeProbability(int x, double mean)
	{
		double result = 0d;
		for (int i = 0; i <= x; i++)
		{
			result += Probability(i, mean);
		}

		return result;
	}

	/// <summary>
	/// Throws ArgumentException outside 0..20. Probability only calls it for x of 20 or less.
	/// </summary>
	public long Factorial(int n)
	{
		if (n < 0 || n > 20)
		{
			throw new System.ArgumentException(StringTable.GetLabel(-535693149));
		}

		return factorials[n];
	}

	/// <summary>
	/// The third argument must already be a BooleanOperand. The cast happens before the try block,
	/// so a failed cast throws instead of becoming an error value.
	/// </summary>
	public override Expression Evaluate(int row, int column, Expression xArgument, Expression meanArgument, Expression cumulativeArgument)
	{
		double mean = 0d;
		double x = 0d;
		double result;
		var cumulative = ((BooleanOperand)cumulativeArgument).GetValue();
		result = 0.0;
		try
		{
			x = FormulaFunction.EvaluateChecked(xArgument, row, column);
			mean = FormulaFunction.EvaluateChecked(meanArgument, row, column);
			// x = 0 with mean = 0 returns 1 immediately, before the non-negativity checks run.
			if (IsZeroCase(x, mean))
			{
				return new NumberValue(1d);
			}

			ValidateNonNegative(x);
			ValidateNonNegative(mean);
			if (cumulative)
			{
				// x is truncated toward zero by the cast, so 2.9 is treated as 2.
				result = CumulativeProbability((int)x, mean);
			}
			else
			{
				result = Probability((int)x, mean);
			}

			// A result that is not finite is reported through the same catch block as the argument
			// errors.
			FormulaFunction.EnsureFinite(result);
		}
		catch (CodedException exception)
		{
			return exception.Error();
		}

		return new NumberValue(result);
	}
}
/// <summary>
/// Applies a scale factor to the stroke formats or fonts of each layout node among its items, and
/// keeps each attached item's back-reference pointing at this instance.
/// </summary>
internal sealed class TextStyleScaler : dvj<ContentGeometry>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IOptionsProvider owner;
	internal TextStyleScaler(IOptionsProvider owner)
	{
		this.owner = owner;
	}
	public IOptionsProvider GetOwner()
	{
		return owner;
	}
	/// <summary>
	/// The owner supplied at construction must be a StyleBase2, or this cast fails.
	/// </summary>
	private protected override StyleBase2 GetHost()
	{
		return (StyleBase2)GetOwner();
	}
	/// <summary>
	/// Only items that are LayoutNode2 are scaled; other items in the enumeration are skipped.
	/// </summary>
	public void ScaleStrokes(double factor)
	{
		using (var enumerator = arxa())
		{
			while (enumerator.MoveNext())
			{
				if (enumerator.Current is LayoutNode2 node)
				{
					node.GetFormat().aqum(factor);
				}
			}
		}
	}

	/// <summary>
	/// Each FormattedText element gets a new scaled font, and then the node's own format font is
	/// scaled as well. A null format font stays null because of the conditional access.
	/// </summary>
	public void ScaleFonts(double factor)
	{
		using (var enumerator = arxa())
		{
			while (enumerator.MoveNext())
			{
				if (enumerator.Current is LayoutNode2 node)
				{
					using (Sequence<DocumentElement>.SequenceCursor cursor = node.Elements.bmiq())
					{
						while (cursor.MoveNext())
						{
							if (cursor.Current is FormattedText text)
							{
								text.Font = text.Font.onc(factor);
							}
						}
					}

					node.GetFormat().aqub(node.GetFormat().aqua()?.onc(factor));
				}
			}
		}
	}
	/// <summary>
	/// Attach and Detach set and clear the item's reference to this scaler, so an item that has
	/// been removed no longer points back here.
	/// </summary>
	private protected override void Attach(ContentGeometry item)
	{
		item.cybz(this);
	}
	private protected override void Detach(ContentGeometry item)
	{
		item.cybz(null);
	}
}
internal sealed class TextToken2 : faz
{
	public TextToken2(string text) : base(text)
	{
	}
}
/// <summary>
/// Holds a name, a comment, an ordinal and flags, and reads and writes them in one fixed binary
/// order.
/// </summary>
internal sealed class NameRecord2 : PacketBase<NameRecord2>, fep
{
	private string name;
	private string comment;
	private uint ordinal;
	private ushort flags;
	public NameRecord2() : base(TypeConstraint, TagConstraint)
	{
	}

	/// <summary>
	/// The type field must equal 14 for this record, while the tag field accepts any value.
	/// </summary>
	private static readonly Constraint<ushort>.EqualsConstraint TypeConstraint = new Constraint<ushort>.EqualsConstraint(StringTable.GetLabel(-535780343), 14);
	private static readonly Constraint<uint>.AnyConstraint TagConstraint = new Constraint<uint>.AnyConstraint(StringTable.GetLabel(-535362227));
	public string GetName()
	{
		return name;
	}
	public void SetName(string value)
	{
		name = value;
	}
	public string GetComment()
	{
		return comment;
	}
	public void SetComment(string value)
	{
		comment = value;
	}
	public uint GetOrdinal()
	{
		return ordinal;
	}
	public void SetOrdinal(uint value)
	{
		ordinal = value;
	}
	public ushort GetFlags()
	{
		return flags;
	}
	public void SetFlags(ushort value)
	{
		flags = value;
	}
	/// <summary>
	/// Reads a 32-bit length before each string, then a 32-bit ordinal and 16-bit flags. Write
	/// emits the same fields in the same order, so a record survives a round trip.
	/// </summary>
	protected override void __nb82ca27ffcec3a43f69eee99(Reader reader)
	{
		uint nameLength = reader.ReadUInt32();
		SetName(reader.cghh(nameLength, null, 1));
		uint commentLength = reader.ReadUInt32();
		SetComment(reader.cghh(commentLength, null, 1));
		SetOrdinal(reader.ReadUInt32());
		SetFlags(reader.ReadUInt16());
	}
	protected override void Write(BinaryStringWriter writer)
	{
		writer.agrt(GetName(), null, true, false, 1);
		writer.agrt(GetComment(), null, true, false, 1);
		writer.Write(GetOrdinal());
		writer.Write(GetFlags());
	}
	/// <summary>
	/// Creates a new record and copies the four fields, along with the two values kept by the base
	/// class, which are set first and last.
	/// </summary>
	public override NameRecord2 Clone()
	{
		NameRecord2 record = new NameRecord2();
		record.__ndccf301c81e3155bfbf81659(__na48369a01a62622a60d906ce());
		record.SetName(GetName());
		record.SetComment(GetComment());
		record.SetOrdinal(GetOrdinal());
		record.SetFlags(GetFlags());
		record.__nf6f16cca7407e502e28fede7(__nd7d57639a29264d22e2aadb4());
		return record;
	}
}
/// <summary>
/// Writes an image container as a series of chunks. Each chunk begins with a 32-bit length and a
/// 32-bit tag, and the image data follows at the end.
/// </summary>
internal sealed class SeriesWriter
{
	private cfz writer;
	private System.IO.Stream stream;
	private readonly int height;
	private readonly int width;
	private readonly int componentCount;
	private readonly int[] bitDepths;
	/// <summary>
	/// True when any component's bit depth differs from the first one. It adds a per-component
	/// depth table and changes the lengths that are written.
	/// </summary>
	private readonly bool hasMixedDepths;
	private readonly int dataLength;
	public SeriesWriter(System.IO.Stream stream, int height, int width, int componentCount, int[] bitDepths, int dataLength)
	{
		this.height = height;
		this.width = width;
		this.componentCount = componentCount;
		this.bitDepths = bitDepths;
		this.stream = stream;
		this.dataLength = dataLength;
		hasMixedDepths = false;
		// bitDepths must have at least one entry and at least componentCount entries. With one
		// component the loop does not run and the flag stays false.
		int firstDepth = bitDepths[0];
		for (int i = componentCount - 1; i > 0; i--)
		{
			if (bitDepths[i] != firstDepth)
			{
				hasMixedDepths = true;
			}
		}
	}

	/// <summary>
	/// Returns the number of bytes written before the image data: 12 + 20 + 45 + 8 = 85, plus the
	/// level table's 8 + componentCount when depths are mixed. For three mixed components that
	/// gives 96.
	/// </summary>
	public int Serialize()
	{
		try
		{
			writer = new cfz(stream, false);
			byte[] data = new byte[dataLength];
			writer.__nd96f2224c75fab7b7545a11a(data, 0, dataLength);
			writer.__n75b45168b6e6d0a904b39df9(0);
			// The first chunk is 12 bytes long: its length plus two 32-bit values.
			writer.__n2d16c0a2cbb41b2116c2e09f(12);
			writer.__n2d16c0a2cbb41b2116c2e09f(1783636000);
			writer.__n2d16c0a2cbb41b2116c2e09f(218793738);
			WriteHeader();
			WriteLayout();
			WriteData(data);
			writer.__n684f285420f891198e612e9d();
		}
		catch (System.Exception exception)
		{
			throw new System.InvalidOperationException(StringTable.GetLabel(-535662074) + exception.Message + StringTable.GetLabel(-535622479) + exception.StackTrace);
		}

		if (hasMixedDepths)
		{
			return 85 + componentCount + 8;
		}
		else
		{
			return 85;
		}
	}
	/// <summary>
	/// 20 bytes in total: the length, the tag and three more 32-bit values.
	/// </summary>
	public void WriteHeader()
	{
		writer.__n2d16c0a2cbb41b2116c2e09f(20);
		writer.__n2d16c0a2cbb41b2116c2e09f(1718909296);
		writer.__n2d16c0a2cbb41b2116c2e09f(1785737760);
		writer.__n2d16c0a2cbb41b2116c2e09f(0);
		writer.__n2d16c0a2cbb41b2116c2e09f(1785737760);
	}

	/// <summary>
	/// The layout length covers its own 8-byte prefix plus the 22-byte image header and the 15-byte
	/// subheader, giving 45. It grows by the 8 + componentCount level table when depths differ.
	/// </summary>
	public void WriteLayout()
	{
		int length;
		if (hasMixedDepths)
		{
			length = 53 + componentCount;
		}
		else
		{
			length = 45;
		}

		writer.__n2d16c0a2cbb41b2116c2e09f(length);
		writer.__n2d16c0a2cbb41b2116c2e09f(1785737832);
		WriteImageHeader();
		WriteSubheader();
		if (hasMixedDepths)
		{
			WriteLevelTable();
		}
	}

	/// <summary>
	/// Writes one byte per component holding its bit depth minus one, so 8-bit samples are stored
	/// as 7.
	/// </summary>
	public void WriteLevelTable()
	{
		writer.__n2d16c0a2cbb41b2116c2e09f(8 + componentCount);
		writer.__n2d16c0a2cbb41b2116c2e09f(1651532643);
		for (int i = 0; i < componentCount; i++)
		{
			writer.__n2d9bad0d32d99a4163e2a59a(bitDepths[i] - 1);
		}
	}

	/// <summary>
	/// 15 bytes in total: the 8-byte prefix, three single bytes and one 32-bit value. That value is
	/// 16 for multi-component images and 17 for a single component.
	/// </summary>
	public void WriteSubheader()
	{
		writer.__n2d16c0a2cbb41b2116c2e09f(15);
		writer.__n2d16c0a2cbb41b2116c2e09f(1668246642);
		writer.__n2d9bad0d32d99a4163e2a59a(1);
		writer.__n2d9bad0d32d99a4163e2a59a(0);
		writer.__n2d9bad0d32d99a4163e2a59a(0);
		if (componentCount > 1)
		{
			writer.__n2d16c0a2cbb41b2116c2e09f(16);
		}
		else
		{
			writer.__n2d16c0a2cbb41b2116c2e09f(17);
		}
	}

	/// <summary>
	/// 22 bytes in total: the prefix, height, width, a 16-bit component count and four single
	/// bytes. The depth byte is 255 when depths differ, which is the same case in which the level
	/// table is written; otherwise it holds the shared depth minus one.
	/// </summary>
	public void WriteImageHeader()
	{
		writer.__n2d16c0a2cbb41b2116c2e09f(22);
		writer.__n2d16c0a2cbb41b2116c2e09f(1768449138);
		writer.__n2d16c0a2cbb41b2116c2e09f(height);
		writer.__n2d16c0a2cbb41b2116c2e09f(width);
		writer.__n42bb6af233fd07961ad99afe(componentCount);
		if (hasMixedDepths)
		{
			writer.__n2d9bad0d32d99a4163e2a59a(255);
		}
		else
		{
			writer.__n2d9bad0d32d99a4163e2a59a(bitDepths[0] - 1);
		}

		writer.__n2d9bad0d32d99a4163e2a59a(7);
		writer.__n2d9bad0d32d99a4163e2a59a(1);
		writer.__n2d9bad0d32d99a4163e2a59a(0);
	}

	/// <summary>
	/// The length includes the 8-byte prefix. The data follows one byte at a time.
	/// </summary>
	public void WriteData(byte[] data)
	{
		writer.__n2d16c0a2cbb41b2116c2e09f(dataLength + 8);
		writer.__n2d16c0a2cbb41b2116c2e09f(1785737827);
		for (int i = 0; i < dataLength; i++)
		{
			writer.__n2d9bad0d32d99a4163e2a59a(data[i]);
		}
	}
}
/// <summary>
/// A tree node carrying a weight and a point shape. Children inherit the weight.
/// </summary>
internal class WeightedNode : axo
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double weight;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PointList shape;
	public WeightedNode(axo parent = null) : base(parent)
	{
	}

	internal double GetWeight()
	{
		return weight;
	}
	internal void SetWeight(double value)
	{
		weight = value;
	}
	public PointList GetShape()
	{
		return shape;
	}
	private void SetShape(PointList value)
	{
		shape = value;
	}
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal override axo CreateChild(ElementList2 elements)
	{
		var child = new WeightedNode(this);
		child.SetWeight(GetWeight());
		// The child's shape is built from the given elements with the inverse weight, so a weight
		// of 0 passes infinity.
		child.SetShape(RingHasher.sgq(elements, 1d / GetWeight()));

		this.ybr.Add(child);
		return child;
	}
	/// <summary>
	/// Throws InvalidOperationException rather than an index exception for an index outside the
	/// child list.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public WeightedNode this[int index]
	{
		get
		{
			if (index < 0 || index >= ybr.Count)
			{
				throw new InvalidOperationException();
			}

			return (WeightedNode)ybr[index];
		}
	}
	/// <summary>
	/// Recursively adds this node's shape value to the totals of all descendants. A node without a
	/// shape adds 0; shapes are only set in CreateChild, so a node built directly contributes 0.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public double GetTotal()
	{
		double total = GetShape() == null ? 0d : RingHasher.sgc(GetShape());
		foreach (WeightedNode child in this.ybr)
		{
			total += child.GetTotal();
		}

		return total;
	}
}
/// <summary>
/// A stream channel whose codec is JPEG. Its Skip and dispose overrides are empty.
/// </summary>
internal sealed class JpegWriter : StreamChannel
{
	public JpegWriter(System.IO.Stream stream, MemoryAllocator allocator, int width, int height, CompressionMode2 compression = CompressionMode2.None) : base(stream, allocator, width, height, compression)
	{
	}
	[SpecialName]
	public override Codec CreateCodec()
	{
		return Codec.Jpeg;
	}
	public override void Skip(int count)
	{
	}
	protected override void __nddda35425d93136445f748a1(bool disposing)
	{
	}
}
/// <summary>
/// Base type for a positioned glyph. It keeps font metrics in font units, derives the space left
/// over after the ink box, and maps boxes and decoration lines to output coordinates using a
/// per-axis pixel scale.
/// </summary>
internal abstract class GlyphRun
{
	private readonly kba font;
	private readonly CodePoint character;
	private ushort advanceWidth;
	private ushort advanceHeight;
	private readonly short leftBearing;
	private readonly short horizontalSpace;
	private readonly short topBearing;
	private readonly short verticalSpace;
	private readonly BoundingBox bounds;
	private readonly float boundsWidth;
	private readonly float boundsHeight;
	private readonly ColorGlyphType renderMode;
	private readonly System.Nullable<jwb> locale;
	private readonly ushort fontSize;
	private readonly ushort glyphIndex;
	private readonly Vector2 pixelScale;
	private Vector2 origin;
	private readonly VariationAxis source;
	private readonly ScriptPosition3 scriptFlags;
	private readonly Geometry decorations;
	internal abstract GlyphRun WithSource(VariationAxis source);
	internal abstract void Draw(IPathSink sink, Vector2 position, Vector2 offset, cml mode, TextStyle2 style);
	/// <summary>
	/// Builds a new glyph. The subscript and superscript flags shrink the scale and set an origin
	/// offset from the font's script metrics.
	/// </summary>
	internal GlyphRun(kba font, ushort glyphIndex, CodePoint character, BoundingBox bounds, ushort advanceWidth, ushort advanceHeight, short leftBearing, short topBearing, ushort fontSize, ScriptPosition3 scriptFlags, Geometry decorations, ColorGlyphType renderMode = ColorGlyphType.Standard, System.Nullable<jwb> locale = default)
	{
		this.font = font;
		this.glyphIndex = glyphIndex;
		this.character = character;
		this.bounds = bounds;
		boundsWidth = bounds.GetMax().X - bounds.GetMin().X;
		boundsHeight = bounds.GetMax().Y - bounds.GetMin().Y;
		this.fontSize = fontSize;
		SetAdvanceWidth(advanceWidth);
		SetAdvanceHeight(advanceHeight);
		this.leftBearing = leftBearing;
		// The space left after the ink is the advance minus the bearing minus the box width,
		// truncated to short. An advance of 600, a bearing of 50 and a box width of 500 give 50.
		horizontalSpace = (short)(GetAdvanceWidth() - GetLeftBearing() - GetBoundsWidth());
		this.topBearing = topBearing;
		verticalSpace = (short)(GetAdvanceHeight() - GetTopBearing() - GetBoundsHeight());
		this.scriptFlags = scriptFlags;
		this.decorations = decorations;
		this.renderMode = renderMode;
		this.locale = locale;
		Vector2 offset = Vector2.Zero;
		// Both axes start at fontSize × 72. The script branches then divide each axis by a font
		// metric divided by the font size.
		Vector2 scale = new Vector2(fontSize * 72f);
		if ((scriptFlags & ScriptPosition3.Subscript) == ScriptPosition3.Subscript)
		{
			float subscriptSize = GetFontSize();
			scale /= new Vector2(font.__n5edc60e168006a185b8044ba() / subscriptSize, font.__ncb796c86d6bd693250316b25() / subscriptSize);
			// The subscript vertical offset is forced to zero or below, whatever sign the font
			// stores.
			offset = new Vector2(font.__n6732e2cfff018fcc4746ab99(), (float)(font.__nb9a6203715545114debd22d5() < 0 ? font.__nb9a6203715545114debd22d5() : -font.__nb9a6203715545114debd22d5()));
		}
		else if ((scriptFlags & ScriptPosition3.Superscript) == ScriptPosition3.Superscript)
		{
			float superscriptSize = GetFontSize();
			scale /= new Vector2(font.__nae05c8cbeb956ad326af08fa() / superscriptSize, font.__n26b300b8a2abdaca331c36f3() / superscriptSize);
			// The superscript vertical offset is forced to zero or above.
			offset = new Vector2(font.__n53207c25c1fab0c3781e42af(), (float)(font.__n0742ce0aa012a93491ea8134() < 0 ? -font.__n0742ce0aa012a93491ea8134() : font.__n0742ce0aa012a93491ea8134()));
		}
		pixelScale = scale;
		SetOrigin(offset);
	}

	/// <summary>
	/// Builds a glyph from an origin and scale that were already computed. It takes the script
	/// flags and decorations from the source and keeps the source itself.
	/// </summary>
	internal GlyphRun(kba font, ushort glyphIndex, CodePoint character, BoundingBox bounds, ushort advanceWidth, ushort advanceHeight, short leftBearing, short topBearing, ushort fontSize, Vector2 origin, Vector2 pixelScale, VariationAxis source, ColorGlyphType renderMode = ColorGlyphType.Standard, System.Nullable<jwb> locale = default)
	{
		this.font = font;
		this.glyphIndex = glyphIndex;
		this.character = character;
		this.bounds = new BoundingBox(bounds.GetMin(), bounds.GetMax());
		boundsWidth = bounds.GetMax().X - bounds.GetMin().X;
		boundsHeight = bounds.GetMax().Y - bounds.GetMin().Y;
		this.fontSize = fontSize;
		SetAdvanceWidth(advanceWidth);
		SetAdvanceHeight(advanceHeight);
		this.leftBearing = leftBearing;
		horizontalSpace = (short)(GetAdvanceWidth() - GetLeftBearing() - GetBoundsWidth());
		this.topBearing = topBearing;
		verticalSpace = (short)(GetAdvanceHeight() - GetTopBearing() - GetBoundsHeight());
		scriptFlags = source.cfey();
		decorations = source.cffa();
		this.renderMode = renderMode;
		this.locale = locale;
		this.pixelScale = new Vector2(pixelScale.X, pixelScale.Y);
		SetOrigin(new Vector2(origin.X, origin.Y));
		this.source = source;
	}
	private static readonly Vector2 FlipY = new Vector2(1f, -1f);
	internal kba GetFont()
	{
		return font;
	}
	public CodePoint GetCharacter()
	{
		return character;
	}
	public ushort GetAdvanceWidth()
	{
		return advanceWidth;
	}
	private void SetAdvanceWidth(ushort value)
	{
		advanceWidth = value;
	}
	public ushort GetAdvanceHeight()
	{
		return advanceHeight;
	}
	private void SetAdvanceHeight(ushort value)
	{
		advanceHeight = value;
	}
	public short GetLeftBearing()
	{
		return leftBearing;
	}
	public short GetHorizontalSpace()
	{
		return horizontalSpace;
	}
	public short GetTopBearing()
	{
		return topBearing;
	}
	public short GetVerticalSpace()
	{
		return verticalSpace;
	}
	internal BoundingBox GetBounds()
	{
		return bounds;
	}
	public float GetBoundsWidth()
	{
		return boundsWidth;
	}
	public float GetBoundsHeight()
	{
		return boundsHeight;
	}
	public ColorGlyphType GetRenderMode()
	{
		return renderMode;
	}
	public System.Nullable<jwb> GetLocale()
	{
		return locale;
	}
	public ushort GetFontSize()
	{
		return fontSize;
	}
	public ushort GetGlyphIndex()
	{
		return glyphIndex;
	}
	public Vector2 GetPixelScale()
	{
		return pixelScale;
	}
	internal Vector2 GetOrigin()
	{
		return origin;
	}
	internal void SetOrigin(Vector2 value)
	{
		origin = value;
	}
	internal VariationAxis GetSource()
	{
		return source;
	}
	public ScriptPosition3 GetScriptFlags()
	{
		return scriptFlags;
	}
	public Geometry GetDecorations()
	{
		return decorations;
	}
	internal void Translate(short x, short y)
	{
		SetOrigin(Vector2.Transform(GetOrigin(), Matrix3x2.CreateTranslation(x, y)));
	}
	/// <summary>
	/// Adds dx to the advance width and subtracts dy from the advance height. Results outside
	/// 0..65535 wrap in the ushort cast.
	/// </summary>
	internal void Shift(short dx, short dy)
	{
		SetAdvanceWidth((ushort)(GetAdvanceWidth() + dx));
		SetAdvanceHeight((ushort)(GetAdvanceHeight() - dy));
	}
	internal void SetWidth(ushort value)
	{
		SetAdvanceWidth(value);
	}
	internal void SetHeight(ushort value)
	{
		SetAdvanceHeight(value);
	}
	/// <summary>
	/// Returns the glyph's box in output coordinates for a given size and position.
	/// </summary>
	internal PathSegment2 ComputeBox(cml mode, Vector2 position, float size)
	{
		Vector2 scale = new Vector2(size) / GetPixelScale();
		var box = GetBounds();
		// A glyph with an empty box gets a zero-thickness box as long as its advance. The box is
		// horizontal unless the mode is Vertical.
		if (box.Equals(BoundingBox.Empty))
		{
			if (mode != cml.Vertical)
			{
				box = new BoundingBox(0f, 0f, GetAdvanceWidth(), 0f);
			}
			else
			{
				box = new BoundingBox(0f, 0f, 0f, GetAdvanceHeight());
			}
		}

		// In VerticalRotated mode the box is rotated by −90 degrees, the same rotation
		// GetRotationMatrix returns for that mode.
		if (mode == cml.VerticalRotated)
		{
			box = BoundingBox.Transform(box, Matrix3x2.CreateRotation(-(float)(System.Math.PI / 2)));
		}

		Vector2 extent = box.GetExtent() * scale;
		// Offsets the box minimum by the origin, scales it by size / pixelScale and flips y. It
		// then subtracts the scaled height, so after the flip the location is measured from the
		// other edge of the box, and finally adds the position.
		Vector2 location = (new Vector2(box.GetMin().X, box.GetMin().Y) + GetOrigin()) * scale * FlipY - new Vector2(0f, extent.Y) + position;
		return new PathSegment2(location.X, location.Y, extent.X, extent.Y);
	}
	/// <summary>
	/// Draws only the decorations the sink requests. Vertical and HorizontalRotated modes count as
	/// sideways and use the vertical-line branch.
	/// </summary>
	internal void DrawDecorations(IPathSink sink, Vector2 position, cml mode, Matrix3x2 transform, float size)
	{
		DecorationContext context;
		context.Mode = mode;
		context.Glyph = this;
		context.Size = size;
		context.Offset = position;
		context.Transform = transform;
		context.Sink = sink;
		bool isSideways;
		switch (context.Mode)
		{
			case cml.Vertical:
			case cml.HorizontalRotated:
				{
					isSideways = true;
					break;
				}
			default:
				{
					isSideways = false;
					break;
				}
		}

		context.IsSideways = isSideways;
		var requested = context.Sink.__nc538e54c76c9506473c2b6ce();
		var isVertical = context.Mode == cml.Vertical;
		if ((requested & Geometry.Underline) == Geometry.Underline)
		{
			DrawDecorationLine(Geometry.Underline, GetFont().__n5e70a767c730957aa5e49809(), isVertical ? System.Math.Abs(GetFont().__n0881e7fc004f99457f47c3da()) : GetFont().__n0881e7fc004f99457f47c3da(), ref context);
		}

		if ((requested & Geometry.Strikeout) == Geometry.Strikeout)
		{
			DrawDecorationLine(Geometry.Strikeout, GetFont().__naa12f2728be6e956d4da2847(), isVertical ? GetFont().__n6d85031e14451d434141fcae() * 0.5f : GetFont().__n18ca636a093ade424b683e57(), ref context);
		}

		if ((requested & Geometry.Overline) == Geometry.Overline)
		{
			// The overline is placed at the font size minus the underline position.
			DrawDecorationLine(Geometry.Overline, GetFont().__n5e70a767c730957aa5e49809(), GetFontSize() - GetFont().__n0881e7fc004f99457f47c3da(), ref context);
		}
	}
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	protected internal static bool IsSpacingCharacter(CodePoint codePoint)
	{
		// A character counts as spacing only if kpd classifies it that way and it is not
		// zero-width.
		return kpd.chqz((uint)codePoint.bemj()) && !IsZeroWidth(codePoint);
	}
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static bool IsZeroWidth(CodePoint codePoint)
	{
		if (CodePoint.bemo(codePoint))
		{
			return true;
		}

		var value = (uint)codePoint.bemj();
		bool isFiller;
		// The test value - 0x115F <= 1 matches exactly 0x115F and 0x1160, because the unsigned
		// subtraction wraps to a large number for smaller values.
		if (value - 0x115F <= 1 || value == 0x3164 || value == 0xFFA0)
		{
			isFiller = true;
		}
		else
		{
			isFiller = false;
		}

		if (isFiller)
		{
			return true;
		}

		if (kpd.chrh(value, 0x1BCA0, 0x1BCA3))
		{
			return true;
		}

		return false;
	}
	internal float ScaleToPixels(float factor, float size)
	{
		var pixels = size * factor;
		// When the font's ForcePPEMToInt flag is set, the scaled size is rounded to a whole
		// number, so 10.6 becomes 11.
		if ((GetFont().cexj() & gew.gex.ForcePPEMToInt) != 0)
		{
			pixels = System.MathF.Round(pixels);
		}

		return pixels;
	}
	internal static Matrix3x2 GetRotationMatrix(cml mode)
	{
		if (mode == cml.VerticalRotated)
		{
			return Matrix3x2.CreateRotation(-(float)(System.Math.PI / 2));
		}
		else
		{
			return Matrix3x2.Identity;
		}
	}
	/// <summary>
	/// Returns the start point, end point and thickness of one decoration line. A zero advance
	/// along the line gives all zeros, which DrawDecorationLine treats as nothing to draw.
	/// </summary>
	private (Vector2, Vector2, float) ComputeDecorationLine(Geometry decoration, float thickness, float position, ref DecorationContext context)
	{
		System.Numerics.Vector2 f_point0A;
		float f_lengthA;
		System.Numerics.Vector2 f_scalingA, f_pointOffsetA, f_point0R, f_point1R;
		float f_multA;
		// Sideways lines run along y for the advance height, or for the advance width in
		// VerticalRotated mode, and are placed at x = position. They receive the context offset
		// but not the context transform or the y flip.
		if (context.IsSideways)
		{
			f_lengthA = context.Mode == cml.VerticalRotated ? GetAdvanceWidth() : GetAdvanceHeight();
			if (f_lengthA == 0)
			{
				return (Vector2.Zero, Vector2.Zero, 0f);
			}

			f_scalingA = new Vector2(context.Size) / GetPixelScale();
			f_point0R = (GetOrigin() + new Vector2(position, 0f)) * f_scalingA;
			f_lengthA *= f_scalingA.Y;
			thickness *= f_scalingA.X;
			f_point0A = new Vector2(f_point0R.X, f_point0R.Y);
			var f_point1C = new Vector2(f_point0R.X + thickness, f_point0R.Y);
			f_point1R = new Vector2(f_point0R.X, f_point0R.Y + f_lengthA);
			thickness = f_point1C.X - f_point0A.X;

			// Strikeout lines are shifted sideways by 0.5 times their thickness, overlines by 3
			// times, and all other lines by 1 times.
			switch (decoration)
			{
				case Geometry.Strikeout:
					{
						f_multA = 0.5f;
						break;
					}
				case Geometry.Overline:
					{
						f_multA = 3f;
						break;
					}
				default:
					{
						f_multA = 1f;
						break;
					}
			}

			f_pointOffsetA = new Vector2(thickness * f_multA, 0f) + context.Offset;

			f_point0A += f_pointOffsetA;
			f_point1R += f_pointOffsetA;
			return (f_point0A, f_point1R, thickness);
		}
		else
		{
			// Horizontal lines span the advance width at height position, then pass through the
			// context transform, the y flip and the offset.
			f_lengthA = GetAdvanceWidth();
			if (f_lengthA == 0)
			{
				return (Vector2.Zero, Vector2.Zero, 0f);
			}

			f_scalingA = new Vector2(context.Size) / GetPixelScale();
			f_pointOffsetA = (GetOrigin() + new Vector2(0f, position)) * f_scalingA;
			f_lengthA *= f_scalingA.X;
			thickness *= f_scalingA.Y;
			f_point0R = new Vector2(f_pointOffsetA.X, f_pointOffsetA.Y);
			f_point1R = new Vector2(f_pointOffsetA.X + f_lengthA, f_pointOffsetA.Y);
			var f_point1C = new Vector2(f_pointOffsetA.X, f_pointOffsetA.Y + thickness);
			thickness = f_point1C.Y - f_point0R.Y;
			f_point0R = Vector2.Transform(f_point0R, context.Transform) * FlipY + context.Offset;
			f_point1R = Vector2.Transform(f_point1R, context.Transform) * FlipY + context.Offset;

			return (f_point0R, f_point1R, thickness);
		}
	}
	/// <summary>
	/// The sink is not called when the computed thickness is zero.
	/// </summary>
	private void DrawDecorationLine(Geometry decoration, float thickness, float position, ref DecorationContext context)
	{
		var (point0, point1, length) = ComputeDecorationLine(decoration, thickness, position, ref context);
		if (length != 0)
		{
			context.Sink.__n54b1064236c14efe91877ecd(decoration, point0, point1, length);
		}
	}
	/// <summary>
	/// Carries the drawing state of one call into ComputeDecorationLine by reference.
	/// </summary>
	[StructLayout(LayoutKind.Auto)]
	private struct DecorationContext
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool IsSideways;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public cml Mode;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public GlyphRun Glyph;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public float Size;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public Vector2 Offset;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public Matrix3x2 Transform;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public IPathSink Sink;
	}
}
/// <summary>
/// A transform processor for a pure scale that keeps the two factors it was built with.
/// </summary>
internal sealed class ScaleMatrix : TransformProcessor
{
	readonly float scaleX;
	readonly float scaleY;
	/// <summary>
	/// Uses the default brush from DefaultProvider and chains to the constructor that records the
	/// factors.
	/// </summary>
	public ScaleMatrix(float scaleX, float scaleY, Header header) : this(scaleX, scaleY, DefaultProvider.amid(), header)
	{
	}
	/// <summary>
	/// Builds the matrix from the factors and the header, then passes it to the base together with
	/// a header-derived value from MatrixHelper.
	/// </summary>
	public ScaleMatrix(float scaleX, float scaleY, Brush2 brush, Header header) : this(MatrixHelper.anpa(scaleX, scaleY, header), brush, header)
	{
		this.scaleX = scaleX;
		this.scaleY = scaleY;
	}
	private ScaleMatrix(Matrix3x2 matrix, Brush2 brush, Header header) : base(matrix, brush, MatrixHelper.anpg(header, matrix))
	{
	}
	public float GetScaleX()
	{
		return scaleX;
	}
	public float GetScaleY()
	{
		return scaleY;
	}
}
/// <summary>
/// Reads a tile size and a level count from the source, decodes all levels as one wide strip and
/// cuts the strip into one tile per level.
/// </summary>
internal sealed class TileBuilder : GlyphLoaderBase
{
	private int tileWidth;
	private int tileHeight;
	private int maxLevel;
	private Formula2[] tiles;
	private int levelCount;
	private euw reader = new euw();
	public TileBuilder(RecordParser2 parser) : base(parser)
	{
	}
	/// <summary>
	/// The steps must run in this order because each read advances the source: the bit value, then
	/// width, then height, then four shorts combined into maxLevel.
	/// </summary>
	public override void Process()
	{
		ReadBits();
		tileWidth = source.ReadShort();
		tileHeight = source.ReadShort();
		// Diagnostic output goes to the console only when the parser's ckag flag is set.
		if (RecordParser2.ckag)
		{
			System.Console.WriteLine(StringTable.GetLabel(-535570772) + tileWidth.ToString() + StringTable.GetLabel(-535570739) + tileHeight.ToString());
		}

		short[] packedLevel = new short[4];
		source.ReadShortArray(packedLevel);
		maxLevel = IntegerBitPacking.CombineShortsToInt(packedLevel);
		if (RecordParser2.ckag)
		{
			System.Console.WriteLine(StringTable.GetLabel(-535570745) + maxLevel.ToString());
		}

		// The sizes are multiplied as long, so a huge width and height fail this check instead of
		// overflowing. For example, maxLevel 2 with 100 × 100 tiles gives 30000.
		if (tileWidth <= 0 || tileHeight <= 0 || maxLevel < 0 || (maxLevel + 1L) * tileWidth * tileHeight > int.MaxValue)
		{
			throw new System.IO.InvalidDataException();
		}

		bool isLast = reader.bxnu(StringTable.GetLabel(-535570803)) == 1;
		int start = reader.bxnu(StringTable.GetLabel(-535570758));
		// When the flag read above is not 1, the secondary table is set up at the start value
		// before decoding.
		if (!isLast)
		{
			secondaryTable.awiq(start, null);
			secondaryTable.awis();
		}

		var offsetsX = new short[4];
		var offsetsY = new short[4];

		// These are the four offset pairs handed to the decode call; the first pair points one
		// full tile width back in x.
		offsetsX[0] = (short)-tileWidth;
		offsetsY[0] = 0;
		offsetsX[1] = -3;
		offsetsY[1] = -1;
		offsetsX[2] = 2;
		offsetsY[2] = -2;
		offsetsX[3] = -2;
		offsetsY[3] = -2;

		// The strip is levelCount tiles wide. With tileWidth 64 and maxLevel 2 it is 192 wide and
		// is cut at x = 0, 64 and 128.
		levelCount = maxLevel + 1;
		var strip = new Formula2(levelCount * tileWidth, tileHeight, secondaryTable, primaryTable, tertiaryTable);
		strip.ckqq(0);
		strip.ckqm(isLast, start, false, false, null, offsetsX, offsetsY, pendingState.aenf() - 7);

		Formula2[] results = new Formula2[levelCount];
		var offset = 0;
		int i;
		for (i = 0; i < levelCount; i++)
		{
			results[i] = strip.ckqw(offset, 0L, tileWidth, tileHeight);
			offset += tileWidth;
		}

		tiles = results;
	}
	public Formula2[] GetTiles()
	{
		return tiles;
	}
	/// <summary>
	/// Reads one 16-bit value and loads it into the reader, whose named fields Process queries
	/// afterwards.
	/// </summary>
	private void ReadBits()
	{
		short bits = source.ReadShort();
		reader.__ne46b61fb6769016f44431a2b(bits);
		if (RecordParser2.ckag)
		{
			System.Console.WriteLine(StringTable.GetLabel(-535570711) + bits.ToString());
		}
	}
	public euw GetReader()
	{
		return reader;
	}
	public int GetLevelCount()
	{
		return levelCount;
	}
}
