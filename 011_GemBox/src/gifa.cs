/*
 * Several independent helpers for layout, parallel loops and PDF-style encoding data live here.
 * Arranger fits an element's content into a padded box: Arrange must run before Draw, because Draw
 * reads the clip flag, scales and offsets that Arrange stores. ParallelLoops splits an index range
 * into chunks and runs them inline or through Parallel.For. CharacterMap maps single-byte codes to
 * glyph names, deferring to a fallback map for codes it lacks. The array data classes wrap typed
 * arrays, and UShortArrayData defines value equality over its contents.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// Holds per-layout state, so one instance describes one placement; ScaledWidth and ScaledHeight
/// report padding plus the content size times the current scale.
/// </summary>
internal sealed class Arranger
{
	private readonly Element2 element;

	private readonly Padding padding;

	private readonly ResizeRule resizeRule;

	private readonly bool keepAspectRatio;

	private readonly Point4 alignment;

	private readonly Point4 overflowAlignment;

	private Size3 availableSize;

	private bool clip;

	private double offsetX;

	private double offsetY;

	private bool isFitted;

	/// <summary>
	/// Scales start at 1.0, so content that is never scaled keeps its own size in ScaledWidth,
	/// ScaledHeight and Draw.
	/// </summary>
	private double scaleX = 1.0;

	private double scaleY = 1.0;

	internal Arranger(Element2 element, Padding padding, ResizeRule resizeRule, bool keepAspectRatio, Point4 alignment, Point4 overflowAlignment)
	{
		this.element = element;
		this.padding = padding;
		this.resizeRule = resizeRule;
		this.keepAspectRatio = keepAspectRatio;
		this.alignment = alignment;
		this.overflowAlignment = overflowAlignment;
	}

	public bool IsFitted()
	{
		return isFitted;
	}

	private void SetFitted(bool value)
	{
		isFitted = value;
	}

	public double ScaledWidth()
	{
		return padding.uqp() + scaleX * element.__nbaf4282cbf1f4735f7606ee7().bzcg() + padding.uqt();
	}

	public double ScaledHeight()
	{
		return padding.uqv() + scaleY * element.__nbaf4282cbf1f4735f7606ee7().bzch() + padding.uqr();
	}

	public void Arrange(Size3 size)
	{
		// Padding is subtracted and the result is clamped at zero, so a box smaller than its
		// padding yields a zero available size; ShouldScale then refuses to scale, which avoids
		// dividing by zero below.
		availableSize = new Size3(Math.Max(size.bzcg() - (padding.uqp() + padding.uqt()), 0.0), Math.Max(size.bzch() - (padding.uqv() + padding.uqr()), 0.0));
		Size3 contentSize = element.__nbaf4282cbf1f4735f7606ee7();
		if (ShouldScale(contentSize, availableSize, resizeRule))
		{
			SetFitted(true);
			// Example: box 100x60 with 10 padding on every side leaves 80x40; content 160x40 under
			// ContentTooBig gives scaleX 0.5 and scaleY 1.0.
			scaleX = availableSize.bzcg() / contentSize.bzcg();
			scaleY = availableSize.bzch() / contentSize.bzch();
			if (keepAspectRatio)
			{
				// Keeping the aspect ratio takes the smaller factor for both axes, so in the
				// example both become 0.5 and the content is 80x20, fitting inside 80x40.
				scaleX = (scaleY = Math.Min(scaleX, scaleY));
			}
		}
		else
		{
			// Clip is assigned only on this path; the scaling path leaves it at whatever it
			// already held.
			clip = contentSize.bzcg() > availableSize.bzcg() || contentSize.bzch() > availableSize.bzch();
		}
		// The offset places the leftover space by an alignment fraction. Example: 80 wide and
		// exactly filled leaves 0, so offsetX equals the left padding. When scaled content exceeds
		// the box, the leftover is negative and overflowAlignment chooses how the excess is
		// shifted instead.
		offsetX = padding.uqp() + (availableSize.bzcg() - scaleX * contentSize.bzcg()) * ((scaleX * contentSize.bzcg() > availableSize.bzcg()) ? overflowAlignment.bslh() : alignment.bslh());
		// Example from above: (40 - 20) times a bsli of 0.5 plus top padding 10 gives offsetY 20.
		offsetY = padding.uqv() + (availableSize.bzch() - scaleY * contentSize.bzch()) * ((scaleY * contentSize.bzch() > availableSize.bzch()) ? overflowAlignment.bsli() : alignment.bsli());
	}

	public void Draw(ElementGroup group, Point4 position)
	{
		if (clip)
		{
			// When clipping, drawing goes into a new child group whose clip rectangle covers the
			// available area at position plus padding, so overflowing content is cut at the padded
			// box.
			group = group.Children().bcwy(ColorSpace3.bdab);
			group.Children().bcxa(new List<PathSegment>
			{
				new PathSegment(new Point4(position.bslh() + padding.uqp(), position.bsli() + padding.uqv()), availableSize.bzcg(), availableSize.bzch(), true)
			}, FillRule2.Clip);
		}
		// Each Prepend puts its step ahead of the ones already added: content is scaled first,
		// then shifted by the alignment offset, then by the draw position. The element may adjust
		// the transform by ref before drawing with it.
		AffineTransform2 transform = AffineTransform2.GetEmpty();
		transform.PrependTranslation(in position);
		transform.PrependTranslation(offsetX, offsetY);
		transform.PrependScale(scaleX, scaleY, 0.0, 0.0);
		element.__n6c026fab7b98a4b147499ed7(ref transform);
		element.__n1001e379850b9b66a54b959c(group, in transform);
	}

	private static bool ShouldScale(Size3 contentSize, Size3 boxSize, ResizeRule rule)
	{
		// Any zero dimension disables scaling; otherwise Arrange would divide by a zero content
		// size or compute a zero scale.
		if (contentSize.bzcg() == 0.0 || contentSize.bzch() == 0.0 || boxSize.bzcg() == 0.0 || boxSize.bzch() == 0.0)
		{
			return false;
		}
		// ContentTooBig scales when either dimension overflows, while ContentTooSmall scales only
		// when both dimensions are smaller; unknown rules never scale.
		return rule switch
		{
			ResizeRule.Always => true, 
			ResizeRule.ContentTooBig => contentSize.bzcg() > boxSize.bzcg() || contentSize.bzch() > boxSize.bzch(), 
			ResizeRule.ContentTooSmall => contentSize.bzcg() < boxSize.bzcg() && contentSize.bzch() < boxSize.bzch(), 
			_ => false, 
		};
	}
}
internal class TransformedVisual : Visual2
{
	public TransformedVisual()
		: this(System.Numerics.Vector2.Zero)
	{
	}

	public TransformedVisual(System.Numerics.Matrix3x2 matrix)
		: base(matrix)
	{
	}

	public TransformedVisual(System.Numerics.Vector2 offset)
	{
		bdiv().apit((Metrics)offset);
	}

	public void ApplyTransform(System.Numerics.Matrix3x2 matrix)
	{
		bdiv().apiq(matrix);
	}
}
internal static partial class ParallelLoops
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void For<T>(RenderContext2 context, BoxRect range, in T action) where T : struct, IStrokeSetter
	{
		ParallelPlan plan = ParallelPlan.bmus(context);
		For<T>(range, in plan, in action);
	}

	public static void For<T>(BoxRect range, in ParallelPlan plan, in T action) where T : struct, IStrokeSetter
	{
		ValidateRange(range);
		int start = range.arit();
		int end = range.ariv();
		int width = range.arik();
		int height = range.arim();
		// Caps the task count by area: width 100, height 50 and bmuq 1000 give ceil(5000 / 1000) =
		// 5, and with bmup 8 the degree is 5.
		int maxTasks = DivideCeiling((long)width * (long)height, plan.bmuq());
		int degree = Math.Min(plan.bmup(), maxTasks);
		// A single task runs the loop inline on the caller's thread without Parallel.For.
		if (degree == 1)
		{
			for (int i = start; i < end; i++)
			{
				// Unsafe.AsRef turns the readonly reference into a writable one, so SetWidth runs
				// on the caller's struct itself rather than a defensive copy.
				Unsafe.AsRef(in action).SetWidth(i);
			}
			return;
		}
		// Chunk size splits arim among the tasks: height 50 over degree 5 gives 10 indexes per
		// chunk.
		int chunkSize = DivideCeiling(range.arim(), degree);
		ParallelOptions options = new ParallelOptions
		{
			MaxDegreeOfParallelism = degree
		};
		IndexRunner<T> runner = new IndexRunner<T>(start, end, chunkSize, in action);
		// Parallel.For runs chunk numbers 0 to degree - 1; each runner call maps its chunk number
		// to a slice of the index range.
		Parallel.For(0, degree, options, runner.RunIndex);
	}

	public static void For<T, TBuffer>(RenderContext2 context, BoxRect range, in T action) where T : struct, IBufferAction<TBuffer> where TBuffer : unmanaged
	{
		ParallelPlan plan = ParallelPlan.bmus(context);
		For<T, TBuffer>(range, in plan, in action);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void ForRanges<T>(RenderContext2 context, BoxRect range, in T action) where T : struct, IRangeAction
	{
		ParallelPlan plan = ParallelPlan.bmus(context);
		ForRanges<T>(range, in plan, in action);
	}

	public static void ForRanges<T>(BoxRect range, in ParallelPlan plan, in T action) where T : struct, IRangeAction
	{
		ValidateRange(range);
		int start = range.arit();
		int end = range.ariv();
		int width = range.arik();
		int height = range.arim();
		int maxTasks = DivideCeiling((long)width * (long)height, plan.bmuq());
		int degree = Math.Min(plan.bmup(), maxTasks);
		if (degree == 1)
		{
			// With one task the whole start-to-end range is passed in one call rather than index
			// by index.
			IndexRange whole = new IndexRange(start, end);
			Unsafe.AsRef(in action).__n6d2b920ff2fed3779c7ad640(in whole);
			return;
		}
		int chunkSize = DivideCeiling(range.arim(), degree);
		ParallelOptions options = new ParallelOptions
		{
			MaxDegreeOfParallelism = degree
		};
		RangeRunner<T> runner = new RangeRunner<T>(start, end, chunkSize, in action);
		Parallel.For(0, degree, options, runner.RunChunk);
	}

	public static void ForRanges<T, TBuffer>(RenderContext2 context, BoxRect range, in T action) where T : struct, IBufferRangeAction<TBuffer> where TBuffer : unmanaged
	{
		ParallelPlan plan = ParallelPlan.bmus(context);
		ForRanges<T, TBuffer>(range, in plan, in action);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static int DivideCeiling(long total, int divisor)
	{
		// Ceiling division without floating point: total 5000, divisor 1000 gives 1 + 4999 / 1000
		// = 5. The result is clamped to int.MaxValue, which keeps the long-to-int cast from
		// overflowing.
		return (int)Math.Min(1L + (total - 1) / divisor, int.MaxValue);
	}

	private static void ValidateRange(BoxRect range)
	{
		Guard.shc(range.arik(), 0, StringTable.bvwc(-1060714755));
		Guard.shc(range.arim(), 0, StringTable.bvwc(-1060714805));
	}

	/// <summary>
	/// The constructor copies the action into the runner, so all chunks call into the runner's
	/// copy, not the caller's original.
	/// </summary>
	private readonly struct RangeRunner<T0> where T0 : struct, IRangeAction
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int start;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int end;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int chunkSize;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly T0 action;

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public RangeRunner(int start, int end, int chunkSize, in T0 action)
		{
			this.start = start;
			this.end = end;
			this.chunkSize = chunkSize;
			this.action = action;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void RunChunk(int chunk)
		{
			// Chunk k starts at start + k * chunkSize. A chunk starting at or past end does
			// nothing, and the last chunk is clamped to end; for a range 0 to 45 with chunk size
			// 10, chunk 4 covers 40 to 45.
			int from = start + chunk * chunkSize;
			if (from < end)
			{
				int to = Math.Min(from + chunkSize, end);
				IndexRange range = new IndexRange(from, to);
				Unsafe.AsRef(in action).__n6d2b920ff2fed3779c7ad640(in range);
			}
		}
	}

	private readonly struct IndexRunner<T0> where T0 : struct, IStrokeSetter
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int start;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int end;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int chunkSize;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly T0 action;

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public IndexRunner(int start, int end, int chunkSize, in T0 action)
		{
			this.start = start;
			this.end = end;
			this.chunkSize = chunkSize;
			this.action = action;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void RunIndex(int chunk)
		{
			int from = start + chunk * chunkSize;
			if (from < end)
			{
				int to = Math.Min(from + chunkSize, end);
				for (int i = from; i < to; i++)
				{
					Unsafe.AsRef(in action).SetWidth(i);
				}
			}
		}
	}
}
internal sealed class CharacterMap : CharMapBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly IDictionary<int, ByteSegment> Glyphs;

	private readonly CharMap fallback;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Dictionary<char, byte> charCodes;

	public CharMap Fallback => fallback;

	public CharacterMap(IDictionary<int, ByteSegment> glyphs, CharMap fallback)
	{
		Glyphs = glyphs;
		this.fallback = fallback;
	}

	internal CharacterMap()
	{
		Glyphs = new Dictionary<int, ByteSegment>();
		charCodes = new Dictionary<char, byte>();
	}

	internal byte AddCode(char ch)
	{
		// Codes are handed out in order 0, 1, 2, and so on. A repeated char makes Dictionary.Add
		// throw. After 256 entries the byte cast wraps to 0, and Glyphs.Add then throws on the
		// duplicate key.
		byte code = (byte)charCodes.Count;
		charCodes.Add(ch, code);
		Glyphs.Add(code, NameCodec.GetNameForChar(ch));
		return code;
	}

	private Dictionary<char, byte> GetCharCodes()
	{
		if (charCodes == null)
		{
			Dictionary<char, byte> dictionary = new Dictionary<char, byte>(Glyphs.Count);
			StringBuilder sb = StringBuilderPool.awai(Glyphs.Count);
			foreach (KeyValuePair<int, ByteSegment> item in Glyphs)
			{
				sb.Length = 0;
				NameCodec.AppendEncodedName(item.Value, false, sb);
				// Each decoded glyph name is keyed by its last character; when several glyphs end
				// in the same character the first one enumerated wins, and empty decodings are
				// skipped.
				if (sb.Length > 0 && !dictionary.ContainsKey(sb[sb.Length - 1]))
				{
					// The key is cast to byte, so a code above 255 is stored truncated.
					dictionary.Add(sb[sb.Length - 1], (byte)item.Key);
				}
			}
			StringBuilderPool.awaj(sb);
			charCodes = dictionary;
		}
		return charCodes;
	}

	public override bool IsSingleByte()
	{
		return true;
	}

	public override SourceKind __n6f32276defb12aad013cbbe5()
	{
		return SourceKind.Unknown;
	}

	internal override char[] GetCodeChars()
	{
		Dictionary<char, byte>.KeyCollection keys = GetCharCodes().Keys;
		char[] array = new char[keys.Count];
		keys.CopyTo(array, 0);
		return array;
	}

	internal override bool TryGetGlyph(int code, out ByteSegment glyph)
	{
		// Local glyphs take precedence; the fallback map is consulted only for codes missing here.
		if (Glyphs.TryGetValue(code, out glyph))
		{
			return true;
		}
		if (Fallback != null)
		{
			return Fallback.TryGetGlyph(code, out glyph);
		}
		glyph = default(ByteSegment);
		return false;
	}

	internal override PdfValue GetSource()
	{
		return IndirectObject.Create((PdfValue)ResourceDictionary.Create(this).Source);
	}

	internal override CodeRange CreateCodeRange()
	{
		byte first = byte.MaxValue;
		byte last = 0;
		byte code = 0;
		// Scans upward for the lowest code with a glyph; the loop ends when the byte wraps from
		// 255 back to 0.
		do
		{
			if (TryGetGlyph(code, out var _))
			{
				first = code;
				break;
			}
			code++;
		}
		while (code > 0);
		code = byte.MaxValue;
		// Scans downward for the highest code with a glyph, ending when the byte wraps from 0 to
		// 255.
		do
		{
			if (TryGetGlyph(code, out var _))
			{
				last = code;
				break;
			}
			code--;
		}
		while (code < byte.MaxValue);
		// Example: glyphs at 32 and 126 give 95 entries. With no glyph at all, first stays 255 and
		// last stays 0, so the count is negative and an exception is thrown.
		int num = last - first + 1;
		if (num <= 0)
		{
			throw new InvalidOperationException();
		}
		return new CodeRange(first, last, new double[num], double.NaN);
	}

	internal override int GetCode(char ch)
	{
		if (!GetCharCodes().TryGetValue(ch, out var value))
		{
			return Fallback?.GetCode(ch) ?? (-1);
		}
		return value;
	}

	internal override bool TryGetChar(int code, out char ch, out ByteSegment glyph)
	{
		if (TryGetGlyph(code, out glyph))
		{
			StringBuilder stringBuilder = StringBuilderPool.awai(16);
			NameCodec.AppendEncodedName(glyph, false, stringBuilder);
			// Only a name that decodes to exactly one character counts, and the replacement
			// character U+FFFD is reported as failure.
			if (stringBuilder.Length == 1)
			{
				ch = stringBuilder[0];
				StringBuilderPool.awaj(stringBuilder);
				return ch != '\ufffd';
			}
			StringBuilderPool.awaj(stringBuilder);
		}
		ch = '\ufffd';
		return false;
	}

	public override bool __nb75dabe8d16fb4b388168f64(byte[] bytes, int offset, int count)
	{
		// Succeeds only if every byte has a glyph here or in the fallback; a count of zero returns
		// true.
		for (int i = 0; i < count; i++)
		{
			if (!TryGetGlyph(bytes[offset + i], out var _))
			{
				return false;
			}
		}
		return true;
	}

	internal SurrogatePairReader BuildFont(CharMap charMap)
	{
		// The base table comes from the fallback, else the given map, else Defaults.trp().
		CharMap source = Fallback ?? charMap ?? Defaults.trp();
		ByteSegment[] array = source.shq();
		char[] array2 = (char[])source.GetCodeChars().Clone();
		foreach (KeyValuePair<int, ByteSegment> item in Glyphs)
		{
			array[item.Key] = item.Value;
			// Overridden slots are marked with U+D800, the same marker passed to the
			// SurrogatePairReader constructor below.
			array2[item.Key] = '\ud800';
		}
		if (charMap != null && Fallback != null)
		{
			for (int i = 0; i < array.Length; i++)
			{
				// Slots still lacking a glyph name are filled from the given map, but only when a
				// fallback supplied the base table.
				if (array[i].bejw == null && charMap.TryGetGlyph(i, out var glyph))
				{
					array[i] = glyph;
				}
			}
		}
		return new SurrogatePairReader(SourceKind.Unknown, StringTable.bvwc(-1061107740) + source.ToString(), array, array2, '\ud800');
	}

	private protected override string __n699c7f0a0bb6633add877b36(byte[] bytes, int offset, int count)
	{
		if (count == 0)
		{
			return string.Empty;
		}
		StringBuilder stringBuilder = StringBuilderPool.awai(16);
		for (int i = 0; i < count; i++)
		{
			byte b = bytes[offset + i];
			if (TryGetGlyph(b, out var glyph))
			{
				NameCodec.AppendEncodedName(glyph, false, stringBuilder);
			}
			else
			{
				// A byte without a glyph is passed to EncodingExtensions.ReserveBytes and shows up
				// as U+FFFD in the text.
				EncodingExtensions.ReserveBytes(this, bytes, offset);
				stringBuilder.Append('�');
			}
		}
		return StringBuilderPool.awak(stringBuilder);
	}
}
internal sealed class UIntArrayData : ArrayBase<uint>
{
	public override DataType GetDataType()
	{
		// Reports DataType.Long even though the elements are uint.
		return DataType.Long;
	}

	public UIntArrayData(TypedCode<uint[]> code)
		: base(code)
	{
	}

	public UIntArrayData(ArrayInput input)
		: base(input)
	{
	}

	private UIntArrayData(UIntArrayData other)
		: base((ArrayBase<uint>)other)
	{
	}

	public override IValueNode Clone()
	{
		return new UIntArrayData(this);
	}
}
internal sealed class UShortArrayData : DataBase, IEquatable<UShortArrayData>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ushort[] values;

	public UShortArrayData(ushort[] values)
		: this(values, ColorSpaceKind2.Unknown)
	{
	}

	public UShortArrayData(ushort[] values, ColorSpaceKind2 colorSpace)
		: base(DataKind.UInt16Array, colorSpace)
	{
		if (values == null)
		{
			throw new ArgumentNullException(StringTable.bvwc(-1060754330));
		}
		// The array is stored as given and GetValues returns the same instance, so outside changes
		// to it alter equality and hash results.
		this.values = values;
	}

	public ushort[] GetValues()
	{
		return values;
	}

	public override bool Equals(DataBase other)
	{
		UShortArrayData data = other as UShortArrayData;
		return data != null && Equals(data);
	}

	public bool Equals(UShortArrayData other)
	{
		if (other == null)
		{
			return false;
		}
		if ((object)this == other)
		{
			return true;
		}
		// Equal when the base comparison passes and both arrays hold the same elements in the same
		// order.
		return base.Equals((DataBase)other) && MemoryExtensions.SequenceEqual<ushort>(MemoryExtensions.AsSpan<ushort>(GetValues()), other.GetValues().AsSpan());
	}

	public override bool Equals(object obj)
	{
		UShortArrayData data = obj as UShortArrayData;
		return data != null && Equals(data);
	}

	public override int GetHashCode()
	{
		// The hash combines the data kind with the array contents, so two arrays with equal
		// contents hash the same.
		HashCode hash = default(HashCode);
		hash.Add(bbzg());
		foreach (ushort value in GetValues())
		{
			hash.Add(value);
		}
		return hash.ToHashCode();
	}
}
