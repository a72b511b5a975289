/*
 * Holds several separate helpers. One writes three raster components as an interleaved
 * byte-per-sample pixel file. Others pick a section loader from a flag byte, pair a 3x3 matrix
 * with curves and a grid, tag glyph ranges with feature flags, derive element bounds, record a
 * picture, and hold a length-prefixed byte record and a numerator/denominator pair. The writer
 * writes its header when constructed, is fed through WriteRows, and is finished by Begin, which
 * pads and closes the stream. The shaper's passes all go through AddFeature, which marks glyphs
 * and records each feature in a set that EnumerateItems returns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
/// <summary>
/// Builds each output row by reading one row of every chosen component, clamping it into a byte and
/// interleaving the three bytes per pixel. It then seeks to the row's place in the file, so rows
/// may be written in any order.
/// </summary>
internal sealed class PpmImageWriter : RasterIterator
{
	/// <summary>
	/// Output stream, opened in the constructor and disposed and set to null by Begin; every later
	/// write needs it to still be open.
	/// </summary>
	private global::System.IO.Stream stream;
	/// <summary>
	/// Byte count of the header written by WriteHeader; every pixel offset in WriteRows and the
	/// final file length in Begin start after it.
	/// </summary>
	private global::System.Int32 headerLength;
	/// <summary>
	/// Per output channel: the raster component index, the shift passed to Parsing.Shift before
	/// biasing, and the bias added to each sample.
	/// </summary>
	private global::System.Int32[] components = new global::System.Int32[3], shifts = new global::System.Int32[3],
		biases = new global::System.Int32[3];
	/// <summary>
	/// Reusable row of interleaved bytes, three per pixel; it grows but never shrinks, and Release
	/// drops it.
	/// </summary>
	private global::System.Byte[] rowBuffer;
	/// <summary>
	/// Scratch area passed to raster.ApplyTransform for each single-row request and replaced by
	/// what that call returns.
	/// </summary>
	private IntArray buffer = new IntArray();
	public PpmImageWriter(IStringInfo a, ArrayStorage b, global::System.Int32 c, global::System.Int32 e, global::System.Int32 f)
	{
		// Each component index must lie in [0, GetMarginTop()) and have a mapped bit depth of at
		// most 8, so a clamped sample always fits in one byte.
		if (c < 0 || c >= b.GetMarginTop() || e < 0 || e >= b.GetMarginTop() || f < 0 ||
		    f >= b.GetMarginTop() || b.GetMappedIndex(c) > 8 ||
		    b.GetMappedIndex(e) > 8 || b.GetMappedIndex(f) > 8)
		{
			throw new global::System.ArgumentException(
				ResourceStrings.ResolveString(1898359284));
		}
		// These values are used only to check that all three components report the same size; the
		// real output size is set just below.
		width = b.ResolveIndex(c);
		height = b.GetOffsetFor(c);
		if (width != b.ResolveIndex(e) ||
		    width != b.ResolveIndex(f) ||
		    height != b.GetOffsetFor(e) ||
		    height != b.GetOffsetFor(f))
		{
			throw new global::System.ArgumentException(
				ResourceStrings.ResolveString(1898360340));
		}
		width = b.GetMarginLeft();
		height = b.GetMarginRight();
		// A target that is valid and not empty is refused, so an existing non-empty target is
		// never overwritten.
		if (a.IsValid() && !a.IsEmpty())
		{
			throw new global::System.IO.IOException(
				ResourceStrings.ResolveString(1898359057));
		}
		stream = Parsing.StreamAccess.OpenWrite(a, ResourceStrings.ResolveString(1898359092));
		raster = b;
		components[0] = c;
		components[1] = e;
		components[2] = f;
		shifts[0] = b.MapIndex(c);
		shifts[1] = b.MapIndex(e);
		shifts[2] = b.MapIndex(f);
		// Subtraction binds tighter than the shift, so this is 1 << (depth - 1); for depth 8 the
		// bias is 128, the middle of the range 0..255.
		biases[0] = 1 << b.GetMappedIndex(c) - 1;
		biases[1] = 1 << b.GetMappedIndex(e) - 1;
		biases[2] = 1 << b.GetMappedIndex(f) - 1;
		// Must come last, because the header needs width, height and the open stream.
		WriteHeader();
	}
	public PpmImageWriter(global::System.String a, ArrayStorage b, global::System.Int32 c, global::System.Int32 e, global::System.Int32 f)
		: this(ProviderHost.GetResource(a), b, c, e, f)
	{
	}
	/// <summary>
	/// Pads the file with zero bytes up to header plus 3 × width × height, so rows never written
	/// still exist, then disposes the stream. For a 4 × 2 image with a 15-byte header the final
	/// length is 39 bytes. The writer cannot be used after this.
	/// </summary>
	public override void Begin()
	{
		if (stream.Length != 3 * width * height + headerLength)
		{
			stream.Seek(stream.Length, global::System.IO.SeekOrigin.Begin);
			for (global::System.Int32 i = 3 * width * height + headerLength - (global::System.Int32)stream.Length; i > 0; i--)
			{
				stream.WriteByte((global::System.Byte)0);
			}
		}
		stream.Dispose();
		raster = null;
		stream = null;
		buffer = null;
	}
	public override void Release() => rowBuffer = null;
	/// <summary>
	/// Writes rows c to c + e - 1, each d pixels wide starting at column a, for all three channels.
	/// Columns and rows in the file are moved by offsets f and g, which come from the first
	/// component's scaled values minus a rounded-up stride and count ratio.
	/// </summary>
	public override void WriteRows(global::System.Int32 a, global::System.Int32 c, global::System.Int32 d, global::System.Int32 e)
	{
		global::System.Int32 k, l, n, o, q, m, r, s;
		global::System.Int32 f = raster.GetScaled(components[0]) -
		                  (global::System.Int32)global::System.Math.Ceiling(((global::System.Double)raster.GetStride() / (global::System.Double)raster.GetValueAt(components[0])));
		global::System.Int32 g = raster.GetScaledVertical(components[0]) -
		                  (global::System.Int32)global::System.Math.Ceiling(((global::System.Double)raster.GetCount() / (global::System.Double)raster.GetValueAtVertical(components[0])));
		// An existing data array too short for d samples is dropped rather than reused.
		if (buffer.Data != null && buffer.Data.Length < d)
		{
			buffer.Data = null;
		}
		if (rowBuffer == null || rowBuffer.Length < 3 * d)
		{
			rowBuffer = new global::System.Byte[3 * d];
		}
		for (s = 0; s < e; s++)
		{
			for (l = 0; l < 3; l++)
			{
				// m is the largest value the component's bit depth allows; for 8 bits it is 255,
				// and each sample is clamped into 0..m.
				m = (1 << raster.GetMappedIndex(components[l])) - 1;
				r = biases[l];
				buffer.X = a;
				buffer.Y = c + s;
				buffer.Width = d;
				buffer.Height = 1;
				// Repeats the request until the raster reports nothing more pending for this row.
				do
				{
					buffer = (IntArray)raster.ApplyTransform(buffer, components[l]);
				} while (buffer.HasMore);
				q = shifts[l];
				// A zero shift skips the Parsing.Shift call; otherwise both branches give the same
				// result.
				if (q == 0)
				{
					// Fills the row from its last pixel backwards. k starts at 3d - 3 + l, the
					// channel-l byte of the last pixel, and steps back 3. With d = 2 and l = 1, k
					// visits 4 then 1.
					n = buffer.Offset + d - 1;
					k = 3 * d - 1 + l - 2;
					while (k >= 0)
					{
						o = buffer.Data[n] + r;
						rowBuffer[k] = (global::System.Byte)(o < 0 ? 0 : o > m ? m : o);
						k -= 3;
						n--;
					}
				}
				else
				{
					n = buffer.Offset + d - 1;
					k = 3 * d - 1 + l - 2;
					while (k >= 0)
					{
						o = Parsing.Shift(buffer.Data[n], q) + r;
						rowBuffer[k] = (global::System.Byte)(o < 0 ? 0 : o > m ? m : o);
						k -= 3;
						n--;
					}
				}
			}
			// Each row sits at header + 3 × (width × row + column). With width 640, a 15-byte
			// header, a = 10, f = 0 and row 2, the offset is 15 + 3 × (1280 + 10) = 3885.
			stream.Seek((global::System.Int64)(headerLength + 3 * (width * (c + g + s) + a + f)), global::System.IO.SeekOrigin.Begin);
			stream.Write(rowBuffer, 0, 3 * d);
		}
	}
	/// <summary>
	/// Writes the whole raster in strips of at most 64 rows, starting at column 0 with the full row
	/// width c. For 150 rows the strips are 64, 64 and 22.
	/// </summary>
	public override void WriteRows()
	{
		global::System.Int32 d;
		global::System.Int32 a = raster.GetMarginBottom();
		global::System.Int32 c = raster.SetRange(a, 0);
		global::System.Int32 b = raster.GetRange(a, 0);
		for (d = 0; d < b; d += 64)
		{
			WriteRows(0, d, c, b - d < 64 ? b - d : 64);
		}
	}
	/// <summary>
	/// The header is three fixed bytes, the width's invariant-culture digits, one separator byte,
	/// the height's digits and five fixed bytes. headerLength counts every byte, so 640 × 480 gives
	/// 3 + 3 + 1 + 3 + 5 = 15.
	/// </summary>
	private void WriteHeader()
	{
		global::System.Byte[] a;
		global::System.Int32 b;
		stream.Seek(0L, global::System.IO.SeekOrigin.Begin);
		stream.WriteByte((global::System.Byte)80);
		stream.WriteByte((global::System.Byte)54);
		stream.WriteByte((global::System.Byte)10);
		headerLength = 3;
		global::System.String c =
			global::System.Convert
				.ToString(width, global::System.Globalization.CultureInfo.InvariantCulture);
		a = global::System.Text.Encoding.UTF8.GetBytes(c);
		for (b = 0; b < a.Length; b++)
		{
			stream.WriteByte(a[b]);
			headerLength++;
		}
		stream.WriteByte((global::System.Byte)32);
		headerLength++;
		c = global::System.Convert.ToString(height,
			global::System.Globalization.CultureInfo.InvariantCulture);
		a = global::System.Text.Encoding.UTF8.GetBytes(c);
		for (b = 0; b < a.Length; b++)
		{
			stream.WriteByte(a[b]);
			headerLength++;
		}
		stream.WriteByte((global::System.Byte)10);
		stream.WriteByte((global::System.Byte)50);
		stream.WriteByte((global::System.Byte)53);
		stream.WriteByte((global::System.Byte)53);
		stream.WriteByte((global::System.Byte)10);
		headerLength += 5;
	}
	/// <summary>
	/// Builds a description from the size, the three component indices and the stream's own text.
	/// </summary>
	public override global::System.String ToString() =>
		ResourceStrings.ResolveString(1898360402) + width.ToString() +
		ResourceStrings.ResolveString(1898420862) + height.ToString() +
		ResourceStrings.ResolveString(1898360437) + components[0].ToString() +
		ResourceStrings.ResolveString(1898437281) + components[1].ToString() +
		ResourceStrings.ResolveString(1898437281) + components[2].ToString() +
		ResourceStrings.ResolveString(1898359107) + stream.ToString();
}
internal static class CropHandlerFactory
{
	/// <summary>
	/// Seeks to offset b and reads one flag byte. A value of 1 hands the reader, now just past that
	/// byte, to FontDirectory.Load together with the original offset; any other value yields a
	/// RejectingFilter.
	/// </summary>
	public static ProcessorBase ReadSection(ByteReader a, global::System.Int64 b,
		ParseContext2 c)
	{
		a.Seek(b, global::System.IO.SeekOrigin.Begin);
		ProcessorBase a2;
		if (a.ReadByte() == 1)
		{
			a2 = FontDirectory.Load(a, b, c);
		}
		else
		{
			a2 = new RejectingFilter();
		}
		return a2;
	}
}
/// <summary>
/// Holds a 3x3 matrix, input curves, a grid and output curves. The constructor checks that the
/// input curve count equals the grid's LookupSize and the output curve count equals its RowLength.
/// </summary>
internal sealed class MatrixLutTransform : ElementBase, global::System.IEquatable<MatrixLutTransform>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly global::System.Numerics.Matrix4x4 matrix;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly NormalizedValues[] inputCurves;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly NormalizedGrid lut;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly NormalizedValues[] outputCurves;
	/// <summary>
	/// Overloads without a matrix use the identity matrix, and those without a curve kind use
	/// CurveKind.Unknown.
	/// </summary>
	public MatrixLutTransform(NormalizedValues[] a, NormalizedGrid b, NormalizedValues[] c)
		: this(identity, a, b, c, CurveKind.Unknown)
	{
	}
	public MatrixLutTransform(NormalizedValues[] a, NormalizedGrid b, NormalizedValues[] c,
		CurveKind d)
		: this(identity, a, b, c, d)
	{
	}
	public MatrixLutTransform(global::System.Single[,] a, NormalizedValues[] b, NormalizedGrid c,
		NormalizedValues[] d)
		: this(a, b, c, d, CurveKind.Unknown)
	{
	}
	public MatrixLutTransform(global::System.Single[,] a, NormalizedValues[] b, NormalizedGrid c,
		NormalizedValues[] d, CurveKind e)
		: base(IccTagType.Lut16, e)
	{
		Guard2.RequireNotNull<global::System.Single[,]>(a, ResourceStrings.ResolveString(1898408624));
		// Only a 3 × 3 array is accepted, since ToMatrix reads exactly nine cells.
		Guard2.RequireTrue(a.GetLength(0) == 3 && a.GetLength(1) == 3,
			ResourceStrings.ResolveString(1898408624),
			ResourceStrings.ResolveString(1898408613));
		matrix = ToMatrix(a);
		inputCurves = b ?? throw new global::System.ArgumentNullException(
			ResourceStrings.ResolveString(1898408693));
		lut = c ?? throw new global::System.ArgumentNullException(
			ResourceStrings.ResolveString(1898408680));
		outputCurves = d ?? throw new global::System.ArgumentNullException(
			ResourceStrings.ResolveString(1898408675));
		// These checks run after the fields are set, because the channel counts are read from the
		// stored curve arrays.
		Guard2.RequireTrue(GetInputChannelCount() == c.LookupSize(),
			ResourceStrings.ResolveString(1898408726),
			ResourceStrings.ResolveString(1898408711));
		Guard2.RequireTrue(GetOutputChannelCount() == c.RowLength(),
			ResourceStrings.ResolveString(1898408726),
			ResourceStrings.ResolveString(1898408782));
	}
	/// <summary>
	/// Static, so it is ready before any constructor chains to it, even though it appears after
	/// them.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly global::System.Single[,] identity =
		new global::System.Single[3, 3] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } };
	public global::System.Int32 GetInputChannelCount() => GetInputCurves().Length;

	public global::System.Int32 GetOutputChannelCount() => GetOutputCurves().Length;

	public global::System.Numerics.Matrix4x4 GetMatrix() => matrix;

	public NormalizedValues[] GetInputCurves() => inputCurves;

	public NormalizedGrid GetLut() => lut;

	public NormalizedValues[] GetOutputCurves() => outputCurves;

	public override global::System.Boolean Equals(ElementBase a) =>
		a is MatrixLutTransform && Equals((MatrixLutTransform)a);
	/// <summary>
	/// Equal when the base parts, the matrices and the grids are equal, and both curve arrays hold
	/// equal elements in the same order.
	/// </summary>
	public global::System.Boolean Equals(MatrixLutTransform a)
	{
		if (a == null)
		{
			return false;
		}
		if (ReferenceEquals(this, a))
		{
			return true;
		}
		return base.Equals((ElementBase)a) && GetMatrix().Equals(a.GetMatrix()) &&
		       global::System.MemoryExtensions.SequenceEqual<NormalizedValues>(GetInputCurves().AsSpan(), a.GetInputCurves()) &&
		       GetLut().Equals(a.GetLut()) &&
		       global::System.MemoryExtensions.SequenceEqual<NormalizedValues>(GetOutputCurves().AsSpan(), a.GetOutputCurves());
	}
	public override global::System.Boolean Equals(global::System.Object a) =>
		a is MatrixLutTransform && Equals((MatrixLutTransform)a);

	/// <summary>
	/// Curve arrays are hashed by their contents through HashCurves, matching Equals, which
	/// compares elements rather than array references.
	/// </summary>
	public override global::System.Int32 GetHashCode() => global::System.HashCode
		.Combine((IccTagType)GetKey(), GetMatrix(), HashCurves(GetInputCurves()), GetLut(), HashCurves(GetOutputCurves()));

	/// <summary>
	/// Adds each curve in order, so the same curves in another order usually hash differently.
	/// </summary>
	private static global::System.Int32 HashCurves(NormalizedValues[] a)
	{
		global::System.HashCode h = new global::System.HashCode();
		foreach (NormalizedValues v in a)
		{
			h.Add(v);
		}
		return h.ToHashCode();
	}

	/// <summary>
	/// Places the 3x3 values in the upper-left block of a 4x4 matrix, with zeros in the fourth row
	/// and column and 1 in the last corner.
	/// </summary>
	private static global::System.Numerics.Matrix4x4 ToMatrix(global::System.Single[,] a) =>
		new global::System.Numerics.Matrix4x4(a[0, 0], a[0, 1], a[0, 2], 0, a[1, 0], a[1, 1], a[1, 2], 0, a[2, 0],
			a[2, 1], a[2, 2], 0, 0, 0, 0, 1);
}
/// <summary>
/// Marks glyph ranges with feature flags in three passes and records every feature it applies.
/// Fraction marks are added only when the requested features ask for them.
/// </summary>
internal class ShaperBase : RenderPipeline
{
	private readonly AutoSetting autoSetting;
	private readonly System.Collections.Generic.IReadOnlyList<FourCharCode> features;
	/// <summary>
	/// Null when the request disables nothing; AddFeature handles that with a null-conditional
	/// check.
	/// </summary>
	private readonly System.Collections.Generic.HashSet<FourCharCode> disabledFeatures;
	internal ShaperBase(Script2 a, LayoutRequest2 b)
		: this(a, ShapingOptions.PostGpos, b)
	{
	}
	/// <summary>
	/// Every feature passed to AddFeature is recorded here, including one inserted with its flag
	/// forced to false.
	/// </summary>
	private readonly System.Collections.Generic.HashSet<RenderItem> registeredItems = new System.Collections.Generic.HashSet<RenderItem>();
	protected ShaperBase(Script2 a, ShapingOptions b, LayoutRequest2 c) : base()
	{
		SetLayer(a);
		SetCanvas(b);
		autoSetting = c.GetAutoSetting();
		features = c.GetFeatures();
		if (c.GetDisabledFeatures().Count > 0)
		{
			disabledFeatures = new System.Collections.Generic.HashSet<FourCharCode>((System.Collections.Generic.IEnumerable<FourCharCode>)c.GetDisabledFeatures());
		}
	}
	protected static readonly FourCharCode PrimaryFeature = FourCharCode.FromString(ResourceStrings.ResolveString(1898422050));
	protected static readonly FourCharCode ZeroPrimaryFeature = FourCharCode.FromString(ResourceStrings.ResolveString(1898422101));
	protected static readonly FourCharCode ZeroSecondaryFeature = FourCharCode.FromString(ResourceStrings.ResolveString(1898422088));
	protected static readonly FourCharCode NonZeroPrimaryFeature = FourCharCode.FromString(ResourceStrings.ResolveString(1898422083));
	protected static readonly FourCharCode NonZeroSecondaryFeature = FourCharCode.FromString(ResourceStrings.ResolveString(1898422134));
	protected static readonly FourCharCode MarkFeature = FourCharCode.FromString(ResourceStrings.ResolveString(1898422121));
	protected static readonly FourCharCode PreviousMarkFeature = FourCharCode.FromString(ResourceStrings.ResolveString(1898422172));
	protected static readonly FourCharCode NextMarkFeature = FourCharCode.FromString(ResourceStrings.ResolveString(1898422167));
	protected static readonly FourCharCode SegmentFeatureOne = FourCharCode.FromString(ResourceStrings.ResolveString(1898422154));
	protected static readonly FourCharCode SegmentFeatureTwo = FourCharCode.FromString(ResourceStrings.ResolveString(1898422205));
	protected static readonly FourCharCode SegmentFeatureThree = FourCharCode.FromString(ResourceStrings.ResolveString(1898422192));
	protected static readonly FourCharCode SegmentFeatureFour = FourCharCode.FromString(ResourceStrings.ResolveString(1898422187));
	protected static readonly FourCharCode SegmentFeatureFive = FourCharCode.FromString(ResourceStrings.ResolveString(1898422238));
	protected static readonly FourCharCode CompositionFeatureOne = FourCharCode.FromString(ResourceStrings.ResolveString(1898422225));
	protected static readonly FourCharCode CompositionFeatureTwo = FourCharCode.FromString(ResourceStrings.ResolveString(1898422212));
	protected static readonly FourCharCode CompositionFeatureThree = FourCharCode.FromString(ResourceStrings.ResolveString(1898422271));
	protected static readonly FourCharCode CompositionFeatureFour = FourCharCode.FromString(ResourceStrings.ResolveString(1898422258));
	protected static readonly FourCharCode CompositionFeatureFive = FourCharCode.FromString(ResourceStrings.ResolveString(1898422245));
	protected static readonly FourCharCode CompositionFeatureSix = FourCharCode.FromString(ResourceStrings.ResolveString(1898421833));
	protected static readonly FourCharCode AlternateFeature = FourCharCode.FromString(ResourceStrings.ResolveString(1898421272));
	protected static readonly FourCharCode FinalFeature = FourCharCode.FromString(ResourceStrings.ResolveString(1898421884));
	private static readonly CodePoint FractionSlash = new CodePoint(8260);
	private static readonly CodePoint Solidus = new CodePoint(47);
	protected override void DrawBody(ContentBase a, System.Int32 b, System.Int32 c)
	{
	}
	/// <summary>
	/// Applies PrimaryFeature to the range, then gives each glyph one-glyph flags for either the
	/// zero pair or the non-zero pair of features, chosen by whether its category value is 0.
	/// </summary>
	protected override void BeginPass(ContentBase a, System.Int32 b, System.Int32 c)
	{
		AddFeature(a, b, c, PrimaryFeature, true, null, null);
		TextFlowDirection d = a.GetSegmentProperties().GetDirection();
		System.Boolean e = false;
		for (System.Int32 f = b; f < c; f++)
		{
			GlyphInfo2 g = a[f];
			e |= GlyphHelpers.CanUseUprightGlyph(g.GetCodePoint(), d);
			if ((System.Int32)g.GetCategory() == 0)
			{
				AddFeature(a, f, 1, ZeroPrimaryFeature, true, null, null);
				AddFeature(a, f, 1, ZeroSecondaryFeature, true, null, null);
			}
			else
			{
				AddFeature(a, f, 1, NonZeroPrimaryFeature, true, null, null);
				AddFeature(a, f, 1, NonZeroSecondaryFeature, true, null, null);
			}
		}
	}
	/// <summary>
	/// Always applies the five segment features. If no glyph in the range can use an upright form
	/// for the segment's direction, it applies the six composition features; otherwise it applies
	/// only AlternateFeature. The request's own features follow.
	/// </summary>
	protected override void ProcessPass(ContentBase a, System.Int32 b, System.Int32 c)
	{
		AddFeature(a, b, c, SegmentFeatureOne, true, null, null);
		AddFeature(a, b, c, SegmentFeatureTwo, true, null, null);
		AddFeature(a, b, c, SegmentFeatureThree, true, null, null);
		AddFeature(a, b, c, SegmentFeatureFour, true, null, null);
		AddFeature(a, b, c, SegmentFeatureFive, true, null, null);
		TextFlowDirection d = a.GetSegmentProperties().GetDirection();
		System.Boolean e = false;
		for (System.Int32 f = b; f < c; f++)
		{
			GlyphInfo2 g = a[f];
			e |= GlyphHelpers.CanUseUprightGlyph(g.GetCodePoint(), d);
		}
		if (!e)
		{
			AddFeature(a, b, c, CompositionFeatureOne, true, null, null);
			AddFeature(a, b, c, CompositionFeatureTwo, true, null, null);
			AddFeature(a, b, c, CompositionFeatureThree, true, null, null);
			AddFeature(a, b, c, CompositionFeatureFour, true, null, null);
			AddFeature(a, b, c, CompositionFeatureFive, true, null, null);
			AddFeature(a, b, c, CompositionFeatureSix, true, null, null);
		}
		else
		{
			AddFeature(a, b, c, AlternateFeature, true, null, null);
		}
		foreach (FourCharCode f in features)
		{
			// The three mark features are skipped here because EndPass applies them only around
			// fraction slashes.
			if (f != MarkFeature && f != PreviousMarkFeature && f != NextMarkFeature)
			{
				AddFeature(a, b, c, f, true, null, null);
			}
		}
	}
	protected override void EndPass(ContentBase a, System.Int32 b, System.Int32 c)
	{
		if (HasFractionFeatures())
		{
			ApplyFractions(a, b, c);
		}
	}
	/// <summary>
	/// Sets one flag per glyph from b to b + c - 1 and registers the feature with its two
	/// callbacks. With no auto setting, CompositionFeatureSix and FinalFeature are neither inserted
	/// nor registered. A disabled feature is still inserted and registered, but with its flag set
	/// to false.
	/// </summary>
	protected void AddFeature(ContentBase a, System.Int32 b, System.Int32 c, FourCharCode d, System.Boolean e, System.Action<ContentBase, System.Int32, System.Int32> f, System.Action<ContentBase, System.Int32, System.Int32> g)
	{
		if (autoSetting == AutoSetting.None)
		{
			if (d == CompositionFeatureSix || d == FinalFeature)
			{
				return;
			}
		}
		if (disabledFeatures?.Contains(d) ?? false)
		{
			e = false;
		}
		System.Int32 h = b + c;
		for (System.Int32 i = b; i < h; i++)
		{
			a.InsertEntry(i, new ReferenceFlag(d, e));
		}
		registeredItems.Add(new RenderItem(d, f, g));
	}
	public override global::System.Collections.Generic.IEnumerable<RenderItem> EnumerateItems() => registeredItems;
	/// <summary>
	/// At each fraction-slash or solidus code point, it walks back over the digits before it and
	/// forward over the digits after it. Those digits get PreviousMarkFeature or NextMarkFeature,
	/// each gets MarkFeature, and the slash gets MarkFeature too. For "12/34" at 0..4, digits 0 and
	/// 1 are marked as previous, 3 and 4 as next, and the loop goes on after index 4.
	/// </summary>
	private void ApplyFractions(ContentBase a, System.Int32 b, System.Int32 c)
	{
		for (System.Int32 d = b; d < b + c; d++)
		{
			GlyphInfo2 e = a[d];
			if (e.GetCodePoint() == FractionSlash || e.GetCodePoint() == Solidus)
			{
				System.Int32 f = d;
				System.Int32 g = d + 1;
				if (f > 0)
				{
					e = a[f - 1];
					for (; f > 0 && CodePoint.IsDigit(a[f - 1].GetCodePoint()); f--)
					{
						AddFeature(a, f - 1, 1, PreviousMarkFeature, true, null, null);
						AddFeature(a, f - 1, 1, MarkFeature, true, null, null);
					}
				}
				if (g < a.Count())
				{
					e = a[g];
					// The forward walk is bounded by the whole content count, not by the range end
					// b + c.
					for (; g < a.Count() && CodePoint.IsDigit(a[g].GetCodePoint()); g++)
					{
						AddFeature(a, g, 1, NextMarkFeature, true, null, null);
						AddFeature(a, g, 1, MarkFeature, true, null, null);
					}
				}
				AddFeature(a, d, 1, MarkFeature, true, null, null);
				// Skips past the trailing digits just marked, so a digit is never taken for part
				// of another fraction.
				d = g - 1;
			}
		}
	}
	/// <summary>
	/// True when MarkFeature was requested, or when both NextMarkFeature and PreviousMarkFeature
	/// were, in any order.
	/// </summary>
	private System.Boolean HasFractionFeatures()
	{
		System.Boolean a = false;
		System.Boolean b = false;
		for (System.Int32 c = 0; c < features.Count; c++)
		{
			FourCharCode d = features[c];
			if (d == MarkFeature)
			{
				return true;
			}

			if (d == NextMarkFeature)
			{
				b = true;
			}

			if (d == PreviousMarkFeature)
			{
				a = true;
			}

			if (b & a)
			{
				return true;
			}
		}
		return false;
	}
}
internal abstract class ImageExporter : PdfWriterBase2
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected readonly RenderCache context;
	public abstract void Write(IDocumentModel p0, global::System.String p1, global::System.IO.Stream p2);
	protected ImageExporter(RenderCache a)
	{
		context = a;
	}
	/// <summary>
	/// Returns Empty when any edge value is NaN. Otherwise the left and top edges give the origin,
	/// and the page size minus both opposite edges gives the size. A 600 × 800 page with edges 10,
	/// 20, 30, 40 (left, top, right, bottom) gives (10, 20, 560, 740).
	/// </summary>
	protected static BoundsF GetElementBounds(IDocumentModel a, global::System.Int32 b, global::System.Object c)
	{
		EdgeThickness a2;
		a2 = a.GetPageObject(b, c);
		if (a2.HasNaN())
		{
			return BoundsF.Empty;
		}
		DoubleSize d = a.GetPage(b);
		return new BoundsF((global::System.Single)a2.GetLeft(), (global::System.Single)a2.GetTop(), (global::System.Single)(d.GetWidth() - (a2.GetLeft() + a2.GetRight())), (global::System.Single)(d.GetHeight() - (a2.GetTop() + a2.GetBottom())));
	}
}
/// <summary>
/// Records drawing into a picture at page size. The picture is null until a canvas from
/// BeginRecording is closed, and Dispose releases it.
/// </summary>
internal sealed class PictureImageSource : ImageSource3, global::System.IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly DoubleSize page;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly DrawingSurface surface;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SkiaSharp.SKPicture picture;
	public PictureImageSource(DoubleSize a, DrawingSurface b)
	{
		page = a;
		surface = b;
	}
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public SkiaSharp.SKPicture Picture
	{
		get
		{
			return this.picture;
		}
		private set
		{
			this.picture = value;
		}
	}
	/// <summary>
	/// Each call starts a new recorder; closing the canvas replaces any earlier picture without
	/// disposing it.
	/// </summary>
	public DrawingContext3 BeginRecording() => new PictureImageSource.PictureRecordingCanvas(this,
		new SkiaSharp.SKPictureRecorder());
	public void Dispose()
	{
		if (Picture != null)
		{
			Picture.Dispose();
			Picture = null;
		}
	}
	/// <summary>
	/// Only the size and a fixed resolution of 72 are available through ImageSource3; the data key,
	/// header and stream members throw NotSupportedException.
	/// </summary>
	global::System.Object ImageSource3.DataKey
	{
		get => throw new global::System.NotSupportedException();
	}
	ImageFormat2 ImageSource3.GetHeader() => throw new global::System.NotSupportedException();

	System.IO.Stream ImageSource3.OpenStream() => throw new global::System.NotSupportedException();

	System.Double ImageSource3.GetWidth() => page.GetWidth();
	System.Double ImageSource3.GetHeight() => page.GetHeight();
	System.Double ImageSource3.GetResolution() => 72;
	private sealed class PictureRecordingCanvas : SkiaRenderContext
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PictureImageSource owner;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private SkiaSharp.SKPictureRecorder recorder;
		/// <summary>
		/// Recording is bounded by a page-sized rectangle. The clip is narrowed to the page before
		/// Push, so drawing stays inside the page until Close pops that state.
		/// </summary>
		public PictureRecordingCanvas(PictureImageSource a, SkiaSharp.SKPictureRecorder b)
			: base(b.BeginRecording(
				new SkiaSharp.SKRect(0, 0, (System.Single)a.page.GetWidth(), (System.Single)a.page.GetHeight())), a.surface)
		{
			owner = a;
			recorder = b;
			IntersectClip(new PreciseRect(a.page));
			Push();
		}
		/// <summary>
		/// Pop must come before EndRecording so the pushed state is balanced; the recorder is then
		/// disposed and cannot be closed again.
		/// </summary>
		public override void Close()
		{
			Pop();
			owner.Picture = recorder.EndRecording();
			recorder.Dispose();
			recorder = null;
		}
	}
}
/// <summary>
/// Holds a raw byte array that is written and read as a 4-byte length followed by that many bytes.
/// </summary>
internal sealed class CustomEndCapInfo : RecordBase,
	global::System.IEquatable<CustomEndCapInfo>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly global::System.Byte[] data;
	public CustomEndCapInfo(global::System.Byte[] a)
	{
		data = a;
	}
	protected CustomEndCapInfo(CustomEndCapInfo a)
	{
		data = a.data;
	}
	protected global::System.Type GetEqualityType() => typeof(CustomEndCapInfo);

	[SpecialName]
	public global::System.UInt32 GetSize() => (global::System.UInt32)(GetData().Length + 4);

	public global::System.Byte[] GetData() => data;

	/// <summary>
	/// Reads the length prefix and rejects any value above Int32.MaxValue. On a seekable stream it
	/// also rejects a length larger than the bytes left. Read is repeated until the array is full,
	/// and a read that returns nothing throws EndOfStreamException.
	/// </summary>
	public static CustomEndCapInfo ReadFrom(global::System.IO.Stream a)
	{
		global::System.UInt32 b;
		b = StreamExtensions5.ReadUInt32(a);
		if (b > global::System.Int32.MaxValue || (a.CanSeek && b > a.Length - a.Position))
		{
			throw new global::System.IO.InvalidDataException();
		}
		global::System.Byte[] c;
		c = new global::System.Byte[(global::System.Int32)b];
		global::System.Int32 d = 0;
		while (d < (global::System.Int32)b)
		{
			global::System.Int32 e = a.Read(c, d, (global::System.Int32)b - d);
			if (e <= 0)
			{
				throw new global::System.IO.EndOfStreamException();
			}
			d += e;
		}
		return new CustomEndCapInfo(c);
	}

	public void ApplyTo(RenderState4 a)
	{
	}

	/// <summary>
	/// Writes the same layout ReadFrom expects, so writing and then reading gives back the same
	/// bytes.
	/// </summary>
	public void Write(global::System.IO.Stream a)
	{
		StreamExtensions5.WriteUInt32(a, (global::System.UInt32)GetData().Length);
		a.Write(GetData(), 0, GetData().Length);
	}
	public override global::System.String ToString()
	{
		global::System.Text.StringBuilder a = new global::System.Text.StringBuilder(ResourceStrings.ResolveString(1898430823));
		a.Append(ResourceStrings.ResolveString(1898437097));
		if (AppendContents(a))
		{
			a.Append(' ');
		}
		a.Append('}');
		return a.ToString();
	}

	protected System.Boolean AppendContents(global::System.Text.StringBuilder a)
	{
		System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
		a.Append(ResourceStrings.ResolveString(1898430724));
		a.Append(GetSize());
		a.Append(ResourceStrings.ResolveString(1898432666));
		a.Append(GetData());
		return true;
	}

	public static global::System.Boolean operator !=(CustomEndCapInfo a, CustomEndCapInfo b) => !(a == b);

	public static global::System.Boolean operator ==(CustomEndCapInfo a, CustomEndCapInfo b) => ReferenceEquals(a, b) || a is not null && a.Equals(b);

	/// <summary>
	/// The default comparer for byte[] hashes and compares array references, so two records are
	/// equal only when they share one array, as a Clone does.
	/// </summary>
	public override global::System.Int32 GetHashCode() => global::System.Collections.Generic.EqualityComparer<global::System.Type>.Default.GetHashCode(GetEqualityType()) * -1521134295 + global::System.Collections.Generic.EqualityComparer<global::System.Byte[]>.Default.GetHashCode(data);

	public override System.Boolean Equals(global::System.Object a) => Equals(a as CustomEndCapInfo);

	public System.Boolean Equals(CustomEndCapInfo a) => ReferenceEquals(this, a) || a is not null && GetEqualityType() == a.GetEqualityType() && global::System.Collections.Generic.EqualityComparer<global::System.Byte[]>.Default.Equals(data, a.data);

	/// <summary>
	/// The clone shares the data array instead of copying it.
	/// </summary>
	public CustomEndCapInfo Clone() => new CustomEndCapInfo(this);

	public void ReadData(out global::System.Byte[] a)
	{
		a = GetData();
	}
}
/// <summary>
/// Stores an unsigned numerator and denominator; the plain value constructors reduce the fraction
/// through Fraction2 unless told not to.
/// </summary>
internal readonly struct ObjectId :
	global::System.IEquatable<ObjectId>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly System.UInt32 numerator;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly System.UInt32 denominator;
	/// <summary>
	/// A single value is stored over a denominator of 1.
	/// </summary>
	public ObjectId(System.UInt32 a) : this(a, 1u)
	{
	}
	public ObjectId(System.UInt32 a, System.UInt32 b) : this(a, b, true)
	{
	}
	/// <summary>
	/// With c set, the pair is reduced through Fraction2 before it is stored; with c clear it is
	/// kept as given.
	/// </summary>
	public ObjectId(System.UInt32 a, System.UInt32 b, System.Boolean c)
	{
		if (c)
		{
			Fraction2 a2 = new Fraction2(a, b).Reduce();
			numerator = (System.UInt32)a2.GetNumerator();
			denominator = (System.UInt32)a2.GetDenominator();
		}
		else
		{
			numerator = a;
			denominator = b;
		}
	}
	public ObjectId(System.Double a) : this(a, false)
	{
	}
	/// <summary>
	/// Only the magnitude is kept, so -0.5 and 0.5 give the same pair; b is passed to
	/// Fraction2.FromDouble.
	/// </summary>
	public ObjectId(System.Double a, System.Boolean b)
	{
		Fraction2 a2 = Fraction2.FromDouble(global::System.Math.Abs(a), b);
		numerator = (System.UInt32)a2.GetNumerator();
		denominator = (System.UInt32)a2.GetDenominator();
	}
	public System.UInt32 GetNumerator() => numerator;

	public System.UInt32 GetDenominator() => denominator;

	public static System.Boolean operator ==(ObjectId a, ObjectId b) => a.Equals(b);

	public static System.Boolean operator !=(ObjectId a, ObjectId b) => !a.Equals(b);

	public static ObjectId FromDouble(System.Double a) => new ObjectId(a, false);

	public static ObjectId FromDoubleRounded(System.Double a, System.Boolean b) => new ObjectId(a, b);

	public override System.Boolean Equals(global::System.Object a) => a is ObjectId && Equals((ObjectId)a);
	/// <summary>
	/// Both sides are rebuilt as Fraction2 values and compared with Fraction2.Equals, so equality
	/// follows that type's rules rather than a field-by-field check.
	/// </summary>
	public System.Boolean Equals(ObjectId a)
	{
		Fraction2 b = new Fraction2(GetNumerator(), GetDenominator());
		Fraction2 a2 = new Fraction2(a.GetNumerator(), a.GetDenominator());
		return b.Equals(a2);
	}
	public override global::System.Int32 GetHashCode()
	{
		Fraction2 a = new Fraction2(GetNumerator(), GetDenominator());
		return a.GetHashCode();
	}
	/// <summary>
	/// Floating-point division, so 3/4 gives 0.75 and a zero denominator gives infinity or NaN
	/// instead of throwing.
	/// </summary>
	public global::System.Double ToDouble() => (global::System.Double)GetNumerator() / GetDenominator();

	public global::System.Single ToSingle() => (global::System.Single)GetNumerator() / GetDenominator();

	/// <summary>
	/// Formats through Fraction2 with the invariant culture, so the text does not depend on the
	/// current culture.
	/// </summary>
	public override global::System.String ToString() => Format(global::System.Globalization.CultureInfo.InvariantCulture);

	public global::System.String Format(global::System.IFormatProvider a)
	{
		Fraction2 a2 = new Fraction2(GetNumerator(), GetDenominator());
		return a2.Format(a);
	}
}
