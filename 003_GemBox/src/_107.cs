/*
 * Small formula, drawing and signature helpers. ByteCursor reads and writes little-endian 16-bit
 * words at a byte position that moves in steps of two. BinaryVectorOperation pairs two operands
 * item by item, sums a combiner over the numeric pairs, and turns errors into formula error
 * values. SignatureVerifier checks a Base64 elliptic-curve signature over a string against a
 * public key from the string table, and remembers pairs that passed. ImageElementPainter draws an
 * optional frame and then hands the image to a renderer chosen by its codec. The other classes
 * override a single method.
 */
using System;
using System.Buffers.Binary;
/// <summary>
/// A copy of this struct keeps its own position but shares the byte array, so advancing a copy does
/// not move the original. Only array indexing limits the position, so reading or writing at the
/// last byte throws IndexOutOfRangeException.
/// </summary>
internal struct ByteCursor : IWordCursor
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly byte[] buffer;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int position;

	internal ByteCursor(byte[] buffer, int position = 0)
	{
		this.buffer = buffer;
		this.position = position;
	}

	public int ReadValue()
	{
		// The byte at position is the low half, so bytes 0x34 then 0x12 give 0x1234, and the
		// result always lies in 0..65535.
		return buffer[position + 1] << 8 | buffer[position];
	}

	public void WriteValue(int value)
	{
		// Only the low 16 bits are stored, low byte first. Writing 0x12345 stores 0x45 and then
		// 0x23.
		buffer[position] = (byte)value;
		buffer[position + 1] = (byte)(value >> 8);
	}

	public void Advance()
	{
		// Moves one whole word. Neither this nor Retreat checks the new position against the
		// buffer.
		position += 2;
	}

	public void Retreat()
	{
		position -= 2;
	}

	public override string ToString()
	{
		// Shows the value, then its high byte and its low byte as 8-digit binary strings joined by
		// a string-table separator.
		return string.Format(System.Globalization.CultureInfo.InvariantCulture, StringTable.GetLabel(-535358404), ReadValue(), BinaryFormatter.ToBinaryPadded(buffer[position + 1], 8) + StringTable.GetLabel(-535676619) + BinaryFormatter.ToBinaryPadded(buffer[position], 8));
	}
}
internal sealed class PaintSettings : IContentWriter
{
	public PaintSettings()
	{
	}

	public ContentOperator GetOperator()
	{
		return ContentOperator.W_star;
	}

	public PdfOperatorCategory GetGlyphSource()
	{
		return PdfOperatorCategory.ClippingPaths;
	}

	public int GetOffset()
	{
		return 146;
	}

	public void WriteEntry(OperandList operands, OperandWriter writer)
	{
		writer.WriteEmpty();
	}

	public OperatorResult ReadEntry(OperandList operands)
	{
		return OperatorFactory.Create(this, operands);
	}
}
internal sealed class CosineFunction : MathFunctionBase
{
	public CosineFunction()
	{
	}

	public override double ComputeCosh(double value)
	{
		return Math.Cosh(value);
	}
}
internal sealed class CurrentTimeSource : FunctionBase
{
	public CurrentTimeSource()
	{
	}

	public override Expression ComputeNow(int row, int column)
	{
		// The local clock is read on every evaluation and row and column are ignored, so the
		// result changes between recalculations.
		return new NumberValue(DateValueHelper.ToSerial(DateTime.Now));
	}
}
internal sealed class ErrorTypeCheck : ColorTransformBase
{
	public ErrorTypeCheck()
	{
	}

	protected override bool ApplyFilter(Expression value)
	{
		// A null expression also fails this test.
		return value is StringPtg;
	}
}
internal abstract class BinaryVectorOperation : FormulaFunctionBase
{
	public abstract BinaryFunction GetCombiner();

	/// <summary>
	/// An empty left view, or views of different lengths, give NotAvailable before any item is
	/// read. A scalar view has length 1, so pairing it with a 3-cell range also gives NotAvailable.
	/// Errors raised inside come back as their error value, and a NaN or infinite sum becomes
	/// InvalidNumber.
	/// </summary>
	public override Expression Evaluate(int row, int column, Expression left, Expression right)
	{
		double result;
		try
		{
			IndexList leftItems = CreateView(left);
			IndexList rightItems = CreateView(right);
			int length = leftItems.Length();
			if (length == 0 || rightItems.Length() != length)
			{
				return ErrorValue.NotAvailable;
			}
			result = Accumulate(leftItems, rightItems, length);
		}
		catch (CodedException exception)
		{
			return exception.Error();
		}
		if (double.IsNaN(result) || double.IsInfinity(result))
		{
			return ErrorValue.InvalidNumber;
		}
		return new NumberValue(result);
	}

	/// <summary>
	/// Only pairs where both items are NumberValue add to the sum, and other item types are
	/// skipped. With a multiplying combiner, left {1, 2} and right {3, 4} give 1*3 + 2*4 = 11.
	/// </summary>
	private double Accumulate(IndexList leftItems, IndexList rightItems, int length)
	{
		BinaryFunction combiner = GetCombiner();
		ErrorValue leftError = null;
		ErrorValue rightError = null;
		bool hasNumbers = false;
		double sum = 0d;

		for (int index = 0; index < length; index++)
		{
			Expression leftItem = leftItems.GetItem(index);
			Expression rightItem = rightItems.GetItem(index);
			// Only the first error on each side is kept. Because of the else-if chain, the right
			// item is not checked in a step that records a left error. Once a left error is
			// stored, a later left error falls through to the right-side check.
			if (leftItem is ErrorValue && leftError == null)
			{
				leftError = (ErrorValue)leftItem;
			}
			else if (rightItem is ErrorValue && rightError == null)
			{
				rightError = (ErrorValue)rightItem;
			}
			else if (leftItem is NumberValue && rightItem is NumberValue)
			{
				hasNumbers = true;
				NumberValue leftNumber = (NumberValue)leftItem;
				NumberValue rightNumber = (NumberValue)rightItem;
				sum += combiner.Apply(leftNumber.GetNumber(), rightNumber.GetNumber());
			}
		}
		// Errors are raised only after the whole scan, and a left error takes precedence over a
		// right one. A scan with no numeric pair reports DivisionByZero instead of 0.
		if (leftError != null)
		{
			throw new CodedException(leftError);
		}
		if (rightError != null)
		{
			throw new CodedException(rightError);
		}
		if (!hasNumbers)
		{
			throw new CodedException(ErrorValue.DivisionByZero);
		}
		return sum;
	}

	private static IndexList CreateView(Expression value)
	{
		if (value is ErrorValue)
		{
			throw new CodedException((ErrorValue)value);
		}
		if (value is IRange)
		{
			return new MatrixElementView((IRange)value);
		}
		if (value is ReferenceValue)
		{
			return new RangeOperandView((ReferenceValue)value);
		}
		return new ScalarOperandView(value);
	}

	private sealed class MatrixElementView : OperandView
	{
		private IRange range;

		private int columnCount;

		public MatrixElementView(IRange range)
			: base(range.GetColumnCount() * range.GetRowCount())
		{
			this.range = range;
			columnCount = range.GetColumnCount();
		}

		protected override Expression GetOperand(int index)
		{
			// Items are laid out row-major: with 3 columns, index 7 maps to row 2, column 1.
			int rowIndex = index / columnCount;
			int columnIndex = index % columnCount;
			return range.GetCell(rowIndex, columnIndex);
		}
	}

	private abstract class OperandView : IndexList
	{
		private int length;

		protected abstract Expression GetOperand(int index);

		protected OperandView(int length)
		{
			this.length = length;
		}

		/// <summary>
		/// Subclasses only ever see indices in 0..length-1. An index outside that range raises
		/// ArgumentException, which names the index and the last valid index.
		/// </summary>
		public Expression GetItem(int index)
		{
			if (index < 0 || index >= length)
			{
				throw new ArgumentException(StringTable.GetLabel(-535693686) + index.ToString() + StringTable.GetLabel(-535693647) + (length - 1).ToString() + StringTable.GetLabel(-535621368));
			}
			return GetOperand(index);
		}

		public int Length()
		{
			return length;
		}
	}

	private sealed class RangeOperandView : OperandView
	{
		private ReferenceValue reference;

		private int count;

		public RangeOperandView(ReferenceValue reference)
			: base(reference.GetCount())
		{
			this.reference = reference;
			count = reference.GetCount();
		}

		protected override Expression GetOperand(int index)
		{
			// Inside GetItem's range the modulo leaves the index unchanged, so the read position
			// is start plus index: start 5 and index 2 read position 7.
			int position = index % count + reference.GetStartIndex();
			return reference.GetValueAt(position);
		}
	}

	protected sealed class DoubleArrayPair
	{
		private double[] first;

		private double[] second;

		public DoubleArrayPair(double[] first, double[] second)
		{
			this.first = first;
			this.second = second;
		}

		public double[] First()
		{
			return first;
		}

		public double[] Second()
		{
			return second;
		}
	}

	private sealed class ScalarOperandView : OperandView
	{
		private Expression value;

		public ScalarOperandView(Expression value)
			: base(1)
		{
			this.value = value;
		}

		protected override Expression GetOperand(int index)
		{
			return value;
		}
	}
}
internal static class SignatureVerifier
{
	/// <summary>
	/// The key is data and signature concatenated. Failed checks are not stored, so a failing pair
	/// runs the full curve check again on each call.
	/// </summary>
	private static System.Collections.Generic.ICollection<string> verifiedKeys;

	static SignatureVerifier()
	{
		verifiedKeys = new System.Collections.Generic.HashSet<string>();
	}

	public static bool Verify(string data, string signature)
	{
		if (verifiedKeys.Contains(data + signature))
		{
			return true;
		}
		// On a cache miss the curve, key, signature and hash are all rebuilt. Malformed Base64
		// throws FormatException from Convert.FromBase64String instead of returning false.
		EllipticCurve curve = EllipticCurve.GetDefault();
		EcPublicKey publicKey = ParsePublicKey(StringTable.GetLabel(-535493745), curve);
		EcSignature parsedSignature = ParseSignature(signature, curve);
		System.Numerics.BigInteger hash = HashToInteger(data);
		bool isValid = publicKey.Verify(hash, in parsedSignature);
		if (isValid)
		{
			verifiedKeys.Add(data + signature);
		}
		return isValid;
	}

	private static System.Numerics.BigInteger HashToInteger(string data)
	{
		// The digest is treated as big-endian and reversed for BigInteger's little-endian
		// constructor. The appended zero byte keeps the value non-negative: digest bytes 0x80 0x01
		// become 0x01 0x80 0x00, which is 0x8001.
		return new System.Numerics.BigInteger(System.Linq.Enumerable.ToArray<byte>(System.Linq.Enumerable.Append<byte>(System.Linq.Enumerable.Reverse<byte>(System.Linq.Enumerable.AsEnumerable<byte>((System.Collections.Generic.IEnumerable<byte>)MessageDigest.Compute((System.Text.Encoding.UTF8.GetBytes(data))))), (byte)0)));
	}

	private static EcSignature ParseSignature(string signature, EllipticCurve curve)
	{
		byte[] bytes = System.Convert.FromBase64String(signature);
		int length = bytes.Length;
		// The decoded bytes split into two equal halves, each read as a non-negative big-endian
		// integer like the hash. With an odd length, the final byte belongs to neither half.
		byte[] firstHalf = new byte[length / 2];
		byte[] secondHalf = new byte[length / 2];
		System.Array.Copy((System.Array)bytes, (System.Array)firstHalf, length / 2);
		System.Array.Copy((System.Array)bytes, length / 2, (System.Array)secondHalf, 0, length / 2);
		return new EcSignature(new System.Numerics.BigInteger(System.Linq.Enumerable.ToArray<byte>(System.Linq.Enumerable.Append<byte>((System.Collections.Generic.IEnumerable<byte>)System.Linq.Enumerable.ToArray<byte>(System.Linq.Enumerable.Reverse<byte>(System.Linq.Enumerable.AsEnumerable<byte>((System.Collections.Generic.IEnumerable<byte>)firstHalf))), (byte)0))), new System.Numerics.BigInteger(System.Linq.Enumerable.ToArray<byte>(System.Linq.Enumerable.Append<byte>((System.Collections.Generic.IEnumerable<byte>)System.Linq.Enumerable.ToArray<byte>(System.Linq.Enumerable.Reverse<byte>(System.Linq.Enumerable.AsEnumerable<byte>((System.Collections.Generic.IEnumerable<byte>)secondHalf))), (byte)0))), curve);
	}

	private static EcPublicKey ParsePublicKey(string key, EllipticCurve curve)
	{
		System.IO.MemoryStream stream = new System.IO.MemoryStream(System.Convert.FromBase64String(key));
		try
		{
			// The key holds two ASN integers read in sequence as x and then y. Each is reversed to
			// little-endian, and the stream is disposed even if reading fails.
			byte[] x = System.Linq.Enumerable.ToArray<byte>(System.Linq.Enumerable.Reverse<byte>(System.Linq.Enumerable.AsEnumerable<byte>((System.Collections.Generic.IEnumerable<byte>)AsnReader.ReadInteger(stream))));
			byte[] y = System.Linq.Enumerable.ToArray<byte>(System.Linq.Enumerable.Reverse<byte>(System.Linq.Enumerable.AsEnumerable<byte>((System.Collections.Generic.IEnumerable<byte>)AsnReader.ReadInteger(stream))));
			CurvePoint point = new CurvePoint(new System.Numerics.BigInteger(x), new System.Numerics.BigInteger(y), curve);
			EcPublicKey publicKey = new EcPublicKey(in point);
			return publicKey;
		}
		finally
		{
			((System.IDisposable)stream).Dispose();
		}
	}
}
internal sealed class PowerFunction : BinaryNumericFunction
{
	public PowerFunction()
	{
	}

	public override double Compute(double value, double power)
	{
		return Math.Pow(value, power);
	}
}
internal sealed class FloatConstant : StyleBase
{
	private readonly float value;

	public FloatConstant(float value)
		: base(StyleFactory.FromValue(value))
	{
		this.value = value;
	}

	public float GetValue()
	{
		return value;
	}
}
internal sealed class ImageElementPainter : ShapePainter
{
	private readonly DrawingTransform transform;

	private readonly Series image;

	private readonly Brush3 fill;

	private readonly Pen outline;

	public ImageElementPainter(Series image, RenderOptions2 options, ImageSize size, DrawingTransform transform, Brush3 fill, Pen outline)
		: base(options, size)
	{
		this.image = image;
		// A null transform becomes a default one, so Draw can always read rotation and flips.
		this.transform = transform ?? new DrawingTransform();
		this.fill = fill;
		this.outline = outline;
	}

	public override void Draw(DrawingContext2 context, ClipRegion bounds)
	{
		// Push pairs with the closing Pop, so the prepended matrix only affects this element.
		context.Push();
		System.Numerics.Matrix3x2 matrix = DrawItem.CreateTransform(bounds, transform.GetRotation(), transform.GetFlipHorizontal(), transform.GetFlipVertical(), Anchor3.Undefined, Anchor3.Undefined);
		if (!matrix.IsIdentity)
		{
			context.PrependTransform(matrix);
		}
		if (!outline.IsEmpty() || !fill.IsEmpty())
		{
			double width = outline.GetWidth();
			// The frame grows by the outline width on every side: bounds (10, 10, 100, 50) with
			// width 2 become (8, 8, 104, 54).
			ClipRegion frame = new ClipRegion(bounds.GetX() - width, bounds.GetY() - width, bounds.GetWidth() + width * 2.0, bounds.GetHeight() + width * 2.0);
			context.DrawRectangle(fill, outline, frame);
		}
		ImageCodec codec;
		// The codec found from the format name takes precedence. The image's own codec is used
		// only when that lookup fails.
		if (!ImageFormatTables.TryGetPictureKind(ChartModel.GetImageFormat(image.GetFormatName(), out _), out codec))
		{
			codec = image.GetCodec();
		}
		switch (codec)
		{
		case ImageCodec.Emf:
			ImageRenderer.Draw(context, image, bounds, Host);
			break;
		case ImageCodec.Wmf:
			MetafileRenderer.DrawImageElement(context, image, bounds, Host);
			break;
		default:
			if (codec == ImageCodec.Svg)
			{
				External.Svg.SvgRenderer.Render(context, image, bounds, Host, External.Svg.SvgVersion.Svg11);
			}
			else
			{
				context.DrawImage(image, bounds);
			}
			break;
		}
		context.Pop();
	}
}
