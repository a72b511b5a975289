/*
 * Holds several separate internal helpers. A PDF font encoding dictionary writes a base encoding
 * and a differences array, and lazily builds a code-to-glyph-name mapping from them. A glyph
 * reader caches decoded characters per code. A triangle hit test uses barycentric coordinates. A
 * table of named shape values is evaluated from a width and height. Converters handle graphics
 * state entries, a theme reader collects twelve scheme colours and two font faces, and extension
 * methods cast between two rendering mode enums.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

internal sealed partial class EncodingDictionary : EncodingBase {
	/// <summary>
	/// Descriptor for the optional entry that holds the base encoding as a name.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly ValueDescriptor baseEncodingEntry;

	/// <summary>
	/// Descriptor for the optional differences array.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly ValueDescriptor differencesEntry;

	/// <summary>
	/// Each differences item is read against this class, which requires a number or a name.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly ClassDescriptor differencesItemClass;

	/// <summary>
	/// Cache for Mapping; stays without a value until the first read, then holds the built result.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Optional<PdfEncoding> mapping;

	internal sealed override ObjectCollectionBase Source => dictionary;

	[System.Runtime.CompilerServices.SpecialName]
	internal sealed override PdfDictionary2 GetDocument()
	{
		return dictionary;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override CryptParams ReadEncoding()
	{
		// Reads the type marker through the shared flag helper; InitializeEncoding writes the
		// Encoding value with the paired writer.
		return PdfObjectExtensions.ReadFlag(this, false, CryptParams.Encoding);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override void WriteEncoding(CryptParams value)
	{
		PdfObjectExtensions.WriteFlag(this, value, false, CryptParams.Encoding);
	}

	/// <summary>
	/// Builds the shared descriptors once and registers a factory, so that generic dictionary
	/// wrapping can produce an EncodingDictionary around an existing dictionary.
	/// </summary>
	static EncodingDictionary()
	{
		baseEncodingEntry = new ValueDescriptor(StringTable.GetLabel(-535440752), ObjectType.Name, 271, PdfVersion.PDF_1_0, PdfRequirement.Optional);
		differencesEntry = new ValueDescriptor(StringTable.GetLabel(-535440765), ObjectType.Array, 271, PdfVersion.PDF_1_0, PdfRequirement.Optional);
		differencesItemClass = new ClassDescriptor(ObjectType.NumberOrName, 271, PdfRequirement.Required);
		ObjectCollectionBase.RegisterHelper(ControlFactories.Create((PdfDictionary2 source) => new EncodingDictionary(source)));
	}

	/// <summary>
	/// Wraps the given dictionary in place and sets its Parent to this wrapper.
	/// </summary>
	private EncodingDictionary(PdfDictionary2 source)
	{
		dictionary = source;
		dictionary.Parent = this;
	}

	/// <summary>
	/// Writes the type marker into a fresh dictionary before the descriptor's entries are set.
	/// </summary>
	internal static EncodingDictionary Create(EncodingDescriptor descriptor)
	{
		EncodingDictionary encodingDictionary = new EncodingDictionary(PdfDictionary2.Create());
		encodingDictionary.InitializeEncoding();
		encodingDictionary.ApplyDescriptor(descriptor);
		return encodingDictionary;
	}

	/// <summary>
	/// A null Holder maps to kind 0. Kind 0 and an empty Differences each pass null to SetValue, so
	/// a descriptor with no holder and no differences writes neither entry.
	/// </summary>
	internal void ApplyDescriptor(EncodingDescriptor descriptor)
	{
		int value;
		if (descriptor.Holder == null)
		{
			value = 0;
		}
		else
		{
			EncodingHolder holder = descriptor.Holder;
			value = (int)holder.GetKind();
		}
		BaseEncodingKind kind = (BaseEncodingKind)value;
		dictionary.SetValue(baseEncodingEntry, ((int)kind != 0) ? ColorConverter.ToName(kind) : null);
		dictionary.SetValue(differencesEntry, (descriptor.Differences.Count > 0) ? BuildDifferences(descriptor.Differences) : null);
	}

	internal override void InitializeEncoding()
	{
		WriteEncoding(CryptParams.Encoding);
	}

	/// <summary>
	/// Built on the first read, then the cached value is returned on every later read.
	/// </summary>
	public PdfEncoding Mapping
	{
		get
		{
			Optional<PdfEncoding> result;
			if (!mapping.GetHasValue())
			{
				result = (mapping = (Optional<PdfEncoding>)BuildMapping());
			}
			else
			{
				result = mapping;
			}
			return (PdfEncoding)result;
		}
	}

	/// <summary>
	/// Starts from the named base encoding, or null when there is none, and overlays the
	/// differences array. A number sets the current code. Each following name is stored at that
	/// code, and the code then moves up by one. For example, [65 /A /B 70 /F] maps 65 to A, 66 to B
	/// and 70 to F. Names that come before any number start at code 0.
	/// </summary>
	private PdfEncoding BuildMapping()
	{
		int index = 0;
		Dictionary<int, ByteSegment> differences = null;
		int code = 0;
		EncodingHolder result = null;
		BaseEncodingKind? kind = ReadBaseEncoding();
		EncodingHolder baseEncoding;
		if (kind.HasValue)
		{
			BaseEncodingKind value = kind.Value;
			baseEncoding = FontEncodings.GetEncoding(value);
		}
		else
		{
			baseEncoding = null;
		}
		result = baseEncoding;
		PdfArray2 array = ReadDifferences();
		if (ReadDifferences() != null)
		{
			differences = new Dictionary<int, ByteSegment>();
			for (index = 0; index < array.Count; index++)
			{
				Value2 item = array.GetItem(index, differencesItemClass);
				if (item is CachedNumber number)
				{
					code = number.GetInt();
					continue;
				}
				if (item is PdfName name)
				{
					// A later name for the same code replaces the earlier one, for example when a
					// later number restarts at an already used code.
					differences[code++] = name.GetValue();
				}
			}
			// An array holding only numbers yields no differences, so the base encoding is
			// returned alone, and it may be null.
			if (differences.Count > 0)
			{
				return new EncodingDescriptor(differences, result);
			}
		}
		return result;
	}

	/// <summary>
	/// Sorts the codes and writes a number only where a run of consecutive codes starts. For
	/// example, {65:A, 66:B, 70:F} becomes [65 /A /B 70 /F]. The starting value of previous makes
	/// the first entry always get a number.
	/// </summary>
	private static PdfArray2 BuildDifferences(IDictionary<int, ByteSegment> differences)
	{
		PdfArray2 array = PdfArray2.Create();
		int previous = 255;
		foreach (KeyValuePair<int, ByteSegment> item in from kvp in differences
			orderby kvp.Key
			select kvp)
		{
			int key = item.Key;
			if (previous == 255 || previous + 1 != key)
			{
				array.Add(CachedNumber.ValueOf(key));
			}
			array.Add(PdfName.FromBytes(item.Value));
			previous = key;
		}
		return array;
	}
}
internal sealed class SurrogateCharReader : GlyphReaderBase {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly BaseEncodingKind kind;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string name;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly ByteSegment[] glyphs;

	private readonly char[] chars;

	/// <summary>
	/// A supplied chars array is stored as given, so later cache writes land in it. Otherwise,
	/// every glyph slot is filled with fill, which by default marks it as not yet decoded.
	/// </summary>
	public SurrogateCharReader(BaseEncodingKind kind, string name, ByteSegment[] glyphs, char[] chars = null, char fill = '\ud800')
	{
		this.kind = kind;
		this.name = name;
		this.glyphs = glyphs;
		if (chars != null)
		{
			this.chars = chars;
			return;
		}
		this.chars = new char[this.glyphs.Length];
		for (int i = 0; i < this.chars.Length; i++)
		{
			this.chars[i] = fill;
		}
	}

	/// <summary>
	/// A glyph segment with a null Array means no glyph is assigned to that code. An index outside
	/// glyphs throws.
	/// </summary>
	internal bool TryGetGlyph(int index, out ByteSegment glyph)
	{
		glyph = glyphs[index];
		return glyph.Array != null;
	}

	internal bool TryReadChar(int index, out char value, out ByteSegment glyph)
	{
		if (TryGetGlyph(index, out glyph))
		{
			value = chars[index];
			if (value == '\ud800')
			{
				// The pooled builder is released on every decode path once the length has been
				// checked.
				StringBuilder stringBuilder = StringBuilderPool.Acquire(16);
				GlyphNameDecoder.AppendText(glyph, includeSeparator: false, stringBuilder);
				if (stringBuilder.Length == 1)
				{
					char[] array = chars;
					int position = index;
					char character;
					value = (character = stringBuilder[0]);
					array[position] = character;
				}
				else if (stringBuilder.Length > 1)
				{
					chars[index] = '\udc00';
					value = '\ufffd';
				}
				else if (stringBuilder.Length == 0)
				{
					chars[index] = '\udfff';
					value = '\ufffd';
				}
				StringBuilderPool.Release(stringBuilder);
			}
			else
			{
				if (value == '\udc00' || value == '\udfff')
				{
					value = '\ufffd';
				}
			}
			return value != '\ufffd';
		}
		value = '\ufffd';
		return false;
	}

	/// <summary>
	/// Appends the character text to output. Slots that are undecoded or decode to several
	/// characters are decoded into output on each call, and length reports output.Length after the
	/// append.
	/// </summary>
	public override bool ReadGlyph(ByteSegment segment, int index, StringBuilder output, out int length)
	{
		ref char reference = ref chars[index];
		if (reference == '\ud800' || reference == '\udc00')
		{
			if (TryGetGlyph(index, out var glyph))
			{
				GlyphNameDecoder.AppendText(glyph, includeSeparator: false, output);
				length = output.Length;
				if (reference == '\ud800')
				{
					switch (length)
					{
					case 1:
						reference = output[0];
						break;
					case 0:
						reference = '\udfff';
						break;
					default:
						reference = '\udc00';
						break;
					}
				}
				return length > 0 && reference != '\ufffd';
			}
			// A missing glyph is marked empty, so later calls return false without decoding.
			reference = '\udfff';
			length = 0;
			return false;
		}
		if (reference == '\udfff')
		{
			length = 0;
			return false;
		}
		// A cached single character costs one append and no decoding.
		output.Append(reference);
		length = 1;
		return reference != '\ufffd';
	}

	public override string ToString()
	{
		return name;
	}
}
/// <summary>
/// The base bounds are the min and max of the three vertices. edge1 is derived as vertex 2 minus
/// vertex 1, while the other two edge vectors and the inverse area come from the caller.
/// </summary>
internal abstract class TriangleBounds : BoundedGeometry {
	private readonly double inverseArea;

	private readonly double x0;

	private readonly double y0;

	private readonly double x1;

	private readonly double y1;

	private readonly double x2;

	private readonly double y2;

	private readonly double edge0X;

	private readonly double edge1X;

	private readonly double edge2X;

	private readonly double edge0Y;

	private readonly double edge1Y;

	private readonly double edge2Y;

	protected TriangleBounds(double inverseArea, double x0, double y0, double x1, double y1, double x2, double y2, double edge0X, double edge2X, double edge0Y, double edge2Y)
		: base(Math.Min(Math.Min(x0, x1), x2), Math.Min(Math.Min(y0, y1), y2), Math.Max(Math.Max(x0, x1), x2), Math.Max(Math.Max(y0, y1), y2))
	{
		this.inverseArea = inverseArea;
		this.x0 = x0;
		this.y0 = y0;
		this.x1 = x1;
		this.y1 = y1;
		this.x2 = x2;
		this.y2 = y2;
		this.edge0X = edge0X;
		edge1X = x2 - x1;
		this.edge2X = edge2X;
		this.edge0Y = edge0Y;
		edge1Y = y2 - y1;
		this.edge2Y = edge2Y;
	}

	/// <summary>
	/// Computes barycentric weights, with u and v from cross products scaled by inverseArea and w
	/// as the remainder. For example, with vertices (0,0), (1,0), (0,1) and inverseArea 1, the
	/// point (0.25,0.25) gives u 0.5, v 0.25 and w 0.25. A weight below -1e-15 rejects the point
	/// early and leaves the later weights NaN.
	/// </summary>
	protected bool ContainsPoint(double x, double y, out double u, out double v, out double w)
	{
		u = inverseArea * ((x1 - x) * (y2 - y) - (x2 - x) * (y1 - y));
		if (u < -1E-15)
		{
			v = double.NaN;
			w = double.NaN;
			return false;
		}
		v = inverseArea * ((x2 - x) * (y0 - y) - (x0 - x) * (y2 - y));
		if (v < -1E-15)
		{
			w = double.NaN;
			return false;
		}
		w = 1.0 - u - v;
		if (w < -1E-15)
		{
			return false;
		}
		// Points clearly inside pass at once. Points within the 1e-15 tolerance of an edge are
		// settled by the sign test in IsInside.
		return (u >= 1E-15 && v >= 1E-15 && w >= 1E-15) || IsInside(x, y);
	}

	/// <summary>
	/// Three-component dot product, exposed to derived classes.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	protected static double DotProduct(double ax, double ay, double az, double bx, double by, double bz)
	{
		return ax * bx + ay * by + az * bz;
	}

	/// <summary>
	/// Takes the cross product of each edge vector with the point offset from that edge's start
	/// vertex. The point counts as inside or on the boundary when all three signs are non-negative
	/// or all are non-positive, so either winding order is accepted.
	/// </summary>
	private bool IsInside(double x, double y)
	{
		double side0 = (edge0X * (y - y0)) - (edge0Y * (x - x0));
		double side1 = (edge1X * (y - y1)) - (edge1Y * (x - x1));
		double side2 = (edge2X * (y - y2)) - (edge2Y * (x - x2));
		return ((!(side0 >= 0.0) || !(side1 >= 0.0) || !(side2 >= 0.0)) && (!(side0 <= 0.0) || !(side1 <= 0.0) || !(side2 <= 0.0))) ? false : true;
	}
}
/// <summary>
/// Marker attribute that passes a justification text to its base. It may be repeated on fields,
/// methods and properties, and it is not inherited.
/// </summary>
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[System.Diagnostics.DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = true, Inherited = false)]
internal sealed class NoCoverageAttribute : AttributeBase {
	public NoCoverageAttribute(string justification)
		: base(justification)
	{
	}
}
/// <summary>
/// Table of named values. It is seeded with normalized width and height, and each preset is then
/// evaluated against the table in order.
/// </summary>
internal sealed class AngleLookup {
	/// <summary>
	/// Ordinal keys with room for the presets. An unknown name read through the indexer throws
	/// KeyNotFoundException.
	/// </summary>
	private readonly Dictionary<string, double> values = new Dictionary<string, double>(32, StringComparer.Ordinal);

	private readonly double width;

	private readonly double height;

	public AngleLookup(double width, double height)
	{
		// Width and height go both into fields and into the table, so the presets can refer to
		// them by label.
		this[StringTable.GetLabel(-535599798)] = (this.width = NumberMath.Normalize(width));
		this[StringTable.GetLabel(-535599638)] = (this.height = NumberMath.Normalize(height));
		// The presets must run after the two seeds, because many of them read width or height.
		ApplyAll(presets);
	}

	public double GetWidth()
	{
		return width;
	}

	public double GetHeight()
	{
		return height;
	}

	public void ApplyAll(CacheKey2[] keys)
	{
		for (int i = 0; i < keys.Length; i++)
		{
			Apply(keys[i]);
		}
	}

	public void Apply(CacheKey2 key)
	{
		// Evaluates the key's formula against this table and stores the result under the key's
		// name, replacing any earlier value.
		this[key.GetName()] = key.GetScope().Evaluate(this);
	}

	[System.Runtime.CompilerServices.IndexerName("Guide")]
	public double this[string name] {
		get {
			return values[name];
		}
		set {
			values[name] = value;
		}
	}

	/// <summary>
	/// Evaluated in array order by ApplyAll, so each entry may only refer to labels set before it.
	/// The entries that use the MinimumValue result come after that entry for this reason.
	/// </summary>
	private static readonly CacheKey2[] presets = new CacheKey2[]
	{
		new CacheKey2(StringTable.GetLabel(-535385959), new NumberMath(ShapeFormula.LiteralValue, 16200000, default, default)),
		new CacheKey2(StringTable.GetLabel(-535385964), new NumberMath(ShapeFormula.LiteralValue, 8100000, default, default)),
		new CacheKey2(StringTable.GetLabel(-535385969), new NumberMath(ShapeFormula.LiteralValue, 13500000, default, default)),
		new CacheKey2(StringTable.GetLabel(-535385926), new NumberMath(ShapeFormula.LiteralValue, 18900000, default, default)),
		new CacheKey2(StringTable.GetLabel(-535599654), new NumberMath(ShapeFormula.LiteralValue, StringTable.GetLabel(-535599638), default, default)),
		new CacheKey2(StringTable.GetLabel(-535385931), new NumberMath(ShapeFormula.LiteralValue, 10800000, default, default)),
		new CacheKey2(StringTable.GetLabel(-535385937), new NumberMath(ShapeFormula.LiteralValue, 5400000, default, default)),
		new CacheKey2(StringTable.GetLabel(-535385895), new NumberMath(ShapeFormula.LiteralValue, 2700000, default, default)),
		new CacheKey2(StringTable.GetLabel(-535385901), new NumberMath(ShapeFormula.MultiplyDivide, StringTable.GetLabel(-535599798), 1, 2)),
		new CacheKey2(StringTable.GetLabel(-535385908), new NumberMath(ShapeFormula.MultiplyDivide, StringTable.GetLabel(-535599638), 1, 2)),
		new CacheKey2(StringTable.GetLabel(-535385914), new NumberMath(ShapeFormula.MultiplyDivide, StringTable.GetLabel(-535599638), 1, 4)),
		new CacheKey2(StringTable.GetLabel(-535385872), new NumberMath(ShapeFormula.MultiplyDivide, StringTable.GetLabel(-535599638), 1, 5)),
		new CacheKey2(StringTable.GetLabel(-535385878), new NumberMath(ShapeFormula.MultiplyDivide, StringTable.GetLabel(-535599638), 1, 6)),
		new CacheKey2(StringTable.GetLabel(-535385884), new NumberMath(ShapeFormula.MultiplyDivide, StringTable.GetLabel(-535599638), 1, 8)),
		new CacheKey2(StringTable.GetLabel(-535599854), new NumberMath(ShapeFormula.LiteralValue, 0, default, default)),
		new CacheKey2(StringTable.GetLabel(-535386082), new NumberMath(ShapeFormula.MaximumValue, StringTable.GetLabel(-535599798), StringTable.GetLabel(-535599638), default)),
		new CacheKey2(StringTable.GetLabel(-535606900), new NumberMath(ShapeFormula.LiteralValue, StringTable.GetLabel(-535599798), default, default)),
		new CacheKey2(StringTable.GetLabel(-535761682), new NumberMath(ShapeFormula.MinimumValue, StringTable.GetLabel(-535599798), StringTable.GetLabel(-535599638), default)),
		new CacheKey2(StringTable.GetLabel(-535386089), new NumberMath(ShapeFormula.MultiplyDivide, StringTable.GetLabel(-535761682), 1, 2)),
		new CacheKey2(StringTable.GetLabel(-535386110), new NumberMath(ShapeFormula.MultiplyDivide, StringTable.GetLabel(-535761682), 1, 4)),
		new CacheKey2(StringTable.GetLabel(-535386051), new NumberMath(ShapeFormula.MultiplyDivide, StringTable.GetLabel(-535761682), 1, 6)),
		new CacheKey2(StringTable.GetLabel(-535386072), new NumberMath(ShapeFormula.MultiplyDivide, StringTable.GetLabel(-535761682), 1, 8)),
		new CacheKey2(StringTable.GetLabel(-535599838), new NumberMath(ShapeFormula.LiteralValue, 0, default, default)),
		new CacheKey2(StringTable.GetLabel(-535386077), new NumberMath(ShapeFormula.MultiplyDivide, StringTable.GetLabel(-535599638), 1, 2)),
		new CacheKey2(StringTable.GetLabel(-535386020), new NumberMath(ShapeFormula.MultiplyDivide, StringTable.GetLabel(-535599798), 1, 2)),
		new CacheKey2(StringTable.GetLabel(-535386026), new NumberMath(ShapeFormula.MultiplyDivide, StringTable.GetLabel(-535599798), 1, 4)),
		new CacheKey2(StringTable.GetLabel(-535386048), new NumberMath(ShapeFormula.MultiplyDivide, StringTable.GetLabel(-535599798), 1, 5)),
		new CacheKey2(StringTable.GetLabel(-535385990), new NumberMath(ShapeFormula.MultiplyDivide, StringTable.GetLabel(-535599798), 1, 6)),
		new CacheKey2(StringTable.GetLabel(-535385996), new NumberMath(ShapeFormula.MultiplyDivide, StringTable.GetLabel(-535599798), 1, 8)),
		new CacheKey2(StringTable.GetLabel(-535386002), new NumberMath(ShapeFormula.MultiplyDivide, StringTable.GetLabel(-535599798), 1, 10)),
		new CacheKey2(StringTable.GetLabel(-535385191), new NumberMath(ShapeFormula.MultiplyDivide, StringTable.GetLabel(-535599798), 1, 3)),
		new CacheKey2(StringTable.GetLabel(-535385197), new NumberMath(ShapeFormula.MultiplyDivide, StringTable.GetLabel(-535599638), 1, 3)),
		new CacheKey2(StringTable.GetLabel(-535385203), new NumberMath(ShapeFormula.MultiplyDivide, StringTable.GetLabel(-535599798), 1, 12)),
		new CacheKey2(StringTable.GetLabel(-535385160), new NumberMath(ShapeFormula.MultiplyDivide, StringTable.GetLabel(-535599798), 1, 32)),
		new CacheKey2(StringTable.GetLabel(-535385165), new NumberMath(ShapeFormula.MultiplyDivide, StringTable.GetLabel(-535761682), 1, 16)),
		new CacheKey2(StringTable.GetLabel(-535385169), new NumberMath(ShapeFormula.MultiplyDivide, StringTable.GetLabel(-535761682), 1, 32))
	};
}
/// <summary>
/// Resolves a clip shape to its graphics state dictionary, stored under a fixed key in the
/// ExtGState resources.
/// </summary>
internal sealed class ResourceResolver : ConverterBase<ClipShape> {
	internal ResourceResolver(BindingContext context)
		: base(context, BindingContext.ExtGStateKey)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override ValueDescriptor GetRoot()
	{
		return BindingContext.ExtGStateKey;
	}

	protected override string GetKey(ClipShape shape)
	{
		return StringTable.GetLabel(-535444623);
	}

	private protected override Value2 GetValue(ClipShape shape)
	{
		return shape.GetDocument();
	}

	/// <summary>
	/// Returns null when the value is acceptable and an error message otherwise. A non-dictionary
	/// gives a type-mismatch message. A dictionary passes only when its flag reads as 0 or
	/// ExtGState; a null read or any other flag gives an invalid-type message.
	/// </summary>
	protected override string Validate(Value2 value, int index)
	{
		if (value.GetUnderlying() != PdfObjectType.Dictionary)
		{
			return StringFormatter.FormatTypeMismatch(index, GetRoot().GetName(), EnumNames.GetName(value.GetUnderlying()), EnumNames.GetName(PdfObjectType.Dictionary));
		}
		CryptParams? type = PdfObjectExtensions.ReadDictionaryFlag((PdfDictionary2)value, false, false, CryptParams.ExtGState);
		if (type.HasValue)
		{
			CryptParams valueOrDefault = type.GetValueOrDefault();
			if (valueOrDefault == 0 || valueOrDefault == CryptParams.ExtGState)
			{
				return null;
			}
		}
		return StringFormatter.FormatInvalidType(index, GetRoot().GetName(), CryptParams.ExtGState);
	}
}
/// <summary>
/// Maps the line cap entry between a clip shape, a number value and the cached stroke state. The
/// casts throw InvalidCastException if a value is not a CachedNumber.
/// </summary>
internal sealed class ObjectConverter : IGeometryStore {
	[System.Runtime.CompilerServices.SpecialName]
	public ValueDescriptor GetRoot()
	{
		return ClipShape.LineCapKey;
	}

	public void Draw(IColorProperty target, ClipShape shape)
	{
		// A shape without a line cap applies the enum's default value.
		EntryApplier.Apply(target, shape.GetLineCap().GetValueOrDefault(), true);
	}

	public Value2 GetNode(GraphicsStateCache state)
	{
		// The cap is stored as its integer enum value, and SetNode casts it back, so the two must
		// stay in step.
		return CachedNumber.ValueOf((int)state.GetStroke().GetLineCap());
	}

	public void SetNode(GraphicsStateCache state, Value2 value)
	{
		state.GetStroke().SetLineCap((LineCap2)((CachedNumber)value).GetInt());
	}

	public bool AreEqual(Value2 first, Value2 second)
	{
		return ((CachedNumber)first).GetInt() == ((CachedNumber)second).GetInt();
	}

	public int GetDepth(Value2 value)
	{
		return ((CachedNumber)value).GetInt();
	}
}
internal sealed class ContentFactory : Operation {
	private readonly int index;

	public ContentFactory(int index)
	{
		// Rejects a negative index before it is stored.
		Guard.AtLeast(index, 0, StringTable.GetLabel(-535573419));
		this.index = index;
	}

	public int GetIndex()
	{
		return index;
	}

	public IQuantizer<TPixel> CreateRenderer<TPixel>(Configuration configuration, ImageFrame<TPixel> frame, RenderOptions options) where TPixel : unmanaged, IPixel<TPixel>
	{
		// Each call creates a new quantizer that receives this operation along with the frame and
		// options.
		return new FrameQuantizer<TPixel>(configuration, this, frame, options);
	}
}
/// <summary>
/// Reads a theme part into FilterSettings, collecting scheme colours into slots and the major and
/// minor font faces. Parse must be used, because the constructor is private and the settings are
/// filled only during Process.
/// </summary>
internal sealed class ColorTreeBuilder : DocumentProcessor {
	private readonly FilterSettings settings;

	private ColorTreeBuilder(string path, PackageLoadContext context)
		: base(path, context)
	{
		FilterSettings filterSettings = new FilterSettings();
		// A colour scheme is read into twelve slots by child order; child elements after the
		// twelfth, such as an extension list, are skipped.
		filterSettings.SetItems(new Brush3[12]);
		settings = filterSettings;
	}

	public static FilterSettings Parse(string path, PackageLoadContext context)
	{
		ColorTreeBuilder builder = new ColorTreeBuilder(path, context);
		builder.Process();
		return builder.settings;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override bool GetIsStrict()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override UniqueItemSet GetKnownNamespaces()
	{
		return null;
	}

	protected override void ReadRoot(XElementHandle root)
	{
		ReadTheme(root);
	}

	protected override void Complete()
	{
	}

	/// <summary>
	/// Only children with one particular local name are read further; every other child is ignored.
	/// </summary>
	private void ReadTheme(XElementHandle element)
	{
		foreach (XElementHandle child in element.TakeNodes())
		{
			if (child.GetLocalName() == StringTable.GetLabel(-535050562))
			{
				ReadThemeElements(child);
			}
		}
	}

	private void ReadThemeElements(XElementHandle element)
	{
		foreach (XElementHandle child in element.TakeNodes())
		{
			string text = child.GetLocalName();
			if (!(text == StringTable.GetLabel(-535050590)))
			{
				if (text == StringTable.GetLabel(-535050542))
				{
					ReadFontScheme(child);
				}
			}
			else
			{
				ReadColorScheme(child);
			}
		}
	}

	private void ReadColorScheme(XElementHandle element)
	{
		int index = 0;
		// Slots are filled by position, so a scheme with fewer children leaves the remaining slots
		// null.
		foreach (XElementHandle child in element.TakeNodes())
		{
			if (index == settings.GetItems().Length)
			{
				continue;
			}
			settings.GetItems()[index++] = ReadColor(child);
		}
	}

	/// <summary>
	/// The first child that matches either colour form decides the result. A child with neither
	/// gives EmptyColor.
	/// </summary>
	private static Brush3 ReadColor(XElementHandle element)
	{
		foreach (XElementHandle child in element.TakeNodes())
		{
			string text = child.GetLocalName();
			if (!(text == StringTable.GetLabel(-535080323)))
			{
				if (text == StringTable.GetLabel(-535077511))
				{
					return ReadSystemColor(child);
				}
				continue;
			}
			return ReadHexColor(child);
		}
		return Brush3.EmptyColor;
	}

	private static Brush3 ReadHexColor(XElementHandle element)
	{
		return ParseHexColor(element[StringTable.GetLabel(-535384733)]);
	}

	/// <summary>
	/// When the system colour name is not recognised, a second attribute holding a hex value is
	/// used if it is present.
	/// </summary>
	private static Brush3 ReadSystemColor(XElementHandle element)
	{
		Brush3 color = ParseSystemColor(element[StringTable.GetLabel(-535384733)]);
		if (color.IsEmpty())
		{
			string text = element[StringTable.GetLabel(-535077585)];
			if (!string.IsNullOrEmpty(text))
			{
				return ParseHexColor(text);
			}
		}
		return color;
	}

	private void ReadFontScheme(XElementHandle element)
	{
		foreach (XElementHandle child in element.TakeNodes())
		{
			string text = child.GetLocalName();
			if (!(text == StringTable.GetLabel(-535050557)))
			{
				if (text == StringTable.GetLabel(-535050509))
				{
					settings.GetConfig().SetMinorFont(ReadTypeface(child));
				}
			}
			else
			{
				settings.GetConfig().SetMajorFont(ReadTypeface(child));
			}
		}
	}

	/// <summary>
	/// Returns the chosen attribute of the first matching child, or null when no child matches.
	/// </summary>
	private static string ReadTypeface(XElementHandle element)
	{
		foreach (XElementHandle child in element.TakeNodes())
		{
			if (child.GetLocalName() == StringTable.GetLabel(-535077010))
			{
				return child[StringTable.GetLabel(-535077769)];
			}
		}
		return null;
	}

	private static Brush3 ParseSystemColor(string value)
	{
		if (!SystemColorTable.TryParse(value, out var result))
		{
			return Brush3.EmptyColor;
		}
		return result;
	}

	private static Brush3 ParseHexColor(string value)
	{
		// Parses the hex digits and ORs in -16777216 so the alpha byte is always opaque; for
		// example, "4472C4" becomes 0xFF4472C4. Text that is not hex throws FormatException.
		return Brush3.FromArgb(-16777216 | int.Parse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
	}
}
/// <summary>
/// Wraps one state record that is followed by four bytes in the binary stream.
/// </summary>
internal sealed class GraphicsStateWriter : RecordBase5 {
	private StateRecord stateWriter;

	public StateRecord GetStateWriter()
	{
		return stateWriter;
	}

	public void SetStateWriter(StateRecord value)
	{
		stateWriter = value;
	}

	/// <summary>
	/// Writes a zero after the record to match the four bytes the reader skips, so whatever those
	/// bytes held is not kept.
	/// </summary>
	public override void WriteTo(BinaryBitWriter writer)
	{
		GetStateWriter().WriteTo(writer);
		writer.Write(0);
	}

	public GraphicsStateWriter(BinaryRecordReader reader)
	{
		SetStateWriter(new StateRecord(reader));
		reader.Skip(4);
	}
}
/// <summary>
/// The conversions are plain enum casts, so both enums must keep the same numeric values for each
/// mode.
/// </summary>
internal static class RenderingModeExtensions {
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static GemBox.Spreadsheet.RenderingMode Check(this GemBox.Spreadsheet.RenderingMode mode)
	{
		RendererModeExtensions.EnsureSupported(mode.ToGvr());
		return mode;
	}

	/// <summary>
	/// changed reports whether the resolver returned a different mode from the one passed in.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static GemBox.Spreadsheet.RenderingMode TryConvert(this GemBox.Spreadsheet.RenderingMode mode, out bool changed)
	{
		return RendererModeExtensions.ResolveMode(mode.ToGvr(), out changed).FromGvr();
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static ImageDimensions ToSettings(this GemBox.Spreadsheet.RenderingMode mode)
	{
		return RendererModeExtensions.ToEngineMode(mode.ToGvr());
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static RendererMode ToGvr(this GemBox.Spreadsheet.RenderingMode mode)
	{
		return (RendererMode)mode;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static GemBox.Spreadsheet.RenderingMode FromGvr(this RendererMode mode)
	{
		return (GemBox.Spreadsheet.RenderingMode)mode;
	}
}
