/*
 * Groups small internal helpers that share no state. They are a range-based index lookup read from
 * big-endian data, a factory that fills export settings for the classic or BigTiff variant, and a
 * transform that can adjust and scale a vector before converting it from XYZ. There is also a
 * clamped double-to-index converter, blur-step builder extensions and a localized text value with
 * value equality. The rest are a stream reader with one byte of lookahead, a table collection
 * built from an offset array, and a function wrapper that keeps its last computed result.
 */
using System;
using System.Buffers;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

/// <summary>
/// Maps a value to an index through triplets read as (first, last, start): a value inside [first,
/// last] maps to start plus its distance from first.
/// </summary>
internal sealed class RecordTypeTwo : Record
{
	private readonly ColorTriplet[] ranges;
	private RecordTypeTwo(ColorTriplet[] ranges) {
		this.ranges = ranges;
	}
	/// <summary>
	/// The first matching triplet wins, so with (10, 20, 100) the value 13 gives 100 + 13 - 10 =
	/// 103; a value outside every range returns -1.
	/// </summary>
	public override int GetIndex(ushort value) {
		for (int i = 0; i < this.ranges.Length; i++) {
			ColorTriplet range = this.ranges[i];
			if (range.Red() <= value && value <= range.Green()) {
				return range.Blue() + value - range.Red();
			}
		}

		return -1;
	}
	public static RecordTypeTwo ReadFrom(BigEndianReader reader) {
		// The stream holds the triplet count first, then three values per triplet, read left to
		// right in constructor argument order.
		var ranges = new ColorTriplet[(int)reader.anfz()];
		for (int i = 0; i < ranges.Length; i++) {
			ranges[i] = new ColorTriplet(reader.anfz(), reader.anfz(), reader.anfz());
		}

		return new RecordTypeTwo(ranges);
	}
}

internal static partial class LayoutFactory
{
	/// <summary>
	/// Applies the options to a new settings object, then sets the byte order and the BigTiff or
	/// classic variant on the context obtained from it; the settings object is returned.
	/// </summary>
	public static ExportSettings CreateLayoutTable(ByteOrder2 byteOrder, bool isBigTiff, LayoutOptions options) {
		ExportSettings settings = new ExportSettings();
		ajdx(settings, options);
		CopyableContext context = avd.pho(settings);
		context.SetSourceKey(byteOrder);
		context.SetTargetState(isBigTiff ? TiffVariant.BigTiff : TiffVariant.Classic);
		return settings;
	}
}

internal sealed class ScaledTransform2 : TransformFactory
{
	private readonly Vector3? adjustment;
	private readonly Scalar scale;
	private readonly Transform2 transform;
	public ScaledTransform2(Vector3 point, Vector3? reference, Vector3? adjustment, Scalar scale) {
		// An adjustment for which aeol() is true is stored as null, so Transform skips that step.
		this.adjustment = adjustment.HasValue && adjustment.GetValueOrDefault().aeol() ? null : adjustment;
		// The given scale is kept when abyb() is true or abyc() is false; otherwise the default
		// Scalar is stored.
		this.scale = scale.abyb() || !scale.abyc() ? scale : default;
		this.transform = Transform2.Create(point, reference);
	}
	/// <summary>
	/// Order matters: adjust first, then multiply by the scale unless abyb() is true, then convert
	/// from XYZ with the transform built from point and reference.
	/// </summary>
	public override Vector3 Transform(Vector3 value) {
		if (this.adjustment.HasValue) {
			value.aeon(this.adjustment.GetValueOrDefault());
		}
		if (!this.scale.abyb()) {
			value *= this.scale;
		}

		return this.transform.ConvertFromXyz(value);
	}
	/// <summary>
	/// Reads three components from input and writes three to output; either span shorter than three
	/// throws on indexing.
	/// </summary>
	public void Transform(Span<double> input, Span<double> output) {
		var result = this.Transform(new Vector3(input[0], input[1], input[2]));
		output[0] = result.aeoh;
		output[1] = result.aeoi;
		output[2] = result.aeoj;
	}
}

/// <summary>
/// Turns a double into an integer index clamped to [0, maximum], scaled relative to the offset.
/// </summary>
internal readonly struct ScaleConverter
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double factor;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double offset;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int maximum;
	public ScaleConverter(ComponentScale scale, int maximum) {
		// For maximum 255 and nwv() of 1, factor is 255, so the range from offset to offset + 1
		// spans indexes 0 to 255.
		this.factor = maximum / scale.nwv();
		this.offset = scale.nwt;
		this.maximum = maximum;
	}
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public int ToIndex(double value) {
		// The cast truncates toward zero, so adding 0.5 rounds non-negative results to nearest:
		// with factor 255 and offset 0, value 0.5 gives 127.5 + 0.5, which becomes 128.
		int index = (int)(this.factor * (value - this.offset) + 0.5);
		if (index < 0) {
			index = 0;
		}
		else if (index > this.maximum) {
			index = this.maximum;
		}

		return index;
	}
}

/// <summary>
/// Each overload appends a BlurProcessorFactory step; the placement overload goes through
/// WithOption instead of With.
/// </summary>
internal static class BuilderExtensions
{
	public static Element3 AddDefaultStep(this Element3 element) {
		return element.With(new BlurProcessorFactory());
	}
	public static Element3 AddDefaultStep(this Element3 element, float amount) {
		return element.With(new BlurProcessorFactory(amount));
	}
	public static Element3 AddDefaultStep(this Element3 element, float amount, Placement placement) {
		return element.WithOption(new BlurProcessorFactory(amount), placement);
	}
}

internal sealed class LocalizedTextValue : BaseKey, IEquatable<LocalizedTextValue>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly LanguageTag[] names;
	public LocalizedTextValue(LanguageTag[] names) : this(names, DateTimeSource.Unknown) { }
	public LocalizedTextValue(LanguageTag[] names, DateTimeSource source) : base(ValueKind.MultiLocalizedUnicode, source) {
		// Null names throw; the array is kept as passed, so GetNames returns that same instance.
		this.names = names ?? throw new ArgumentNullException(StringResources.GetString(1104304298));
	}
	public LanguageTag[] GetNames() {
		return this.names;
	}
	public override bool Equals(BaseKey other) {
		var value = other as LocalizedTextValue;
		return value != null && this.Equals(value);
	}
	public bool Equals(LocalizedTextValue other) {
		if (other == null) {
			return false;
		}
		if ((object)this == (object)other) {
			return true;
		}

		// Equal only when the base parts are equal and the name arrays hold equal elements in the
		// same order.
		return base.Equals(other) && MemoryExtensions.SequenceEqual<LanguageTag>(MemoryExtensions.AsSpan<LanguageTag>(this.GetNames()), other.GetNames());
	}
	public override bool Equals(object obj) {
		var value = obj as LocalizedTextValue;
		return value != null && this.Equals(value);
	}
	/// <summary>
	/// Hashes amcu() and then each name in order, so name arrays that are equal element by element
	/// add the same values.
	/// </summary>
	public override int GetHashCode() {
		var hash = new HashCode();
		hash.Add(this.amcu());
		foreach (var name in this.GetNames()) {
			hash.Add(name);
		}
		return hash.ToHashCode();
	}
}

/// <summary>
/// Holds one byte of lookahead in current, read at construction and after every seek; -1 marks the
/// end of the stream.
/// </summary>
internal sealed class ByteStreamReader : IStreamBuffer, IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool leaveOpen;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Stream stream;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int current;
	public ByteStreamReader(Stream stream, bool leaveOpen) {
		this.stream = stream;
		this.leaveOpen = leaveOpen;
		this.current = this.stream.ReadByte();
	}
	public Stream BaseStream() {
		return this.stream;
	}
	public long __ne6ca87c2e39bb69f012ebfe0() {
		// The underlying stream sits one byte past the held lookahead, so one is subtracted unless
		// the end has been reached.
		return this.stream.Position - (this.current >= 0 ? 1 : 0);
	}
	public void SetPosition(long position) {
		this.stream.Position = position;
		this.current = this.stream.ReadByte();
	}
	public int ReadByte1() {
		return -1;
	}
	public int ReadByte2() {
		return -1;
	}
	/// <summary>
	/// Peeks the lookahead byte without consuming it.
	/// </summary>
	public int __nf10294f8cc2e88f6c8e9dbba() {
		return this.current;
	}
	/// <summary>
	/// Returns the lookahead byte and reads the next; at the end it keeps returning -1 without
	/// touching the stream.
	/// </summary>
	public int __n7cbe78d61d0f5b6dbab6033e() {
		if (this.current >= 0) {
			var value = this.current;
			this.current = this.stream.ReadByte();
			return value;
		}

		return this.current;
	}
	/// <summary>
	/// Replaces the lookahead value directly; the stream position is left unchanged.
	/// </summary>
	public void Skip(int value) {
		this.current = value;
	}
	public void Dispose() {
		// The stream is disposed only when not left open, and it is set to null, so a second call
		// does nothing.
		if (!this.leaveOpen && this.stream != null) {
			this.stream.Dispose();
			this.stream = null;
		}
	}
}

internal sealed class ResourceKind11 : ResourceBase
{
	private readonly ly[] tables;
	public ResourceKind11(ly[] tables) {
		this.tables = tables;
	}
	public int GetCount() {
		return this.tables.Length;
	}
	internal GlyphData GetTable(int index) {
		return this.tables[index].__n2360961302575740377ea6cb(this);
	}
	/// <summary>
	/// Table i spans offsets[i] to offsets[i + 1], so there is one fewer table than offsets. For
	/// example, {0, 10, 10, 30} gives three tables, the middle one the shared empty entry. WOFF2
	/// input ignores the offsets and is read by GlyphReader.
	/// </summary>
	public static ResourceKind11 CreateFromOffsets(BigEndianReader reader, FontFlavor flavor, uint[] offsets, in ElementBounds2 bounds) {
		var empty = new dsc(bounds);
		int count = offsets.Length - 1;
		var tables = new ly[count];
		if (flavor == FontFlavor.Woff2) {
			return new ResourceKind11(GlyphReader.ReadGlyphs(reader, empty));
		}
		for (int i = 0; i < count; i++) {
			if (offsets[i] == offsets[i + 1]) {
				tables[i] = empty;
			}
			else {
				// Seeks from the beginning to each table's start, so each parse does not depend on
				// where the previous one stopped.
				reader.anfo(offsets[i], SeekOrigin.Begin);
				tables[i] = ly.icp(reader);
			}
		}

		return new ResourceKind11(tables);
	}
}

/// <summary>
/// Evaluate hands the argument and force flag to ixv, then returns whatever Compute last stored in
/// result, which is the default value of TResult before any computation.
/// </summary>
internal sealed class MemoizedFunction<TArgument, TResult> : DelegateBase
{
	private readonly Func<TArgument, TResult> function;
	private TResult result;
	public MemoizedFunction(Func<TArgument, TResult> function) {
		this.function = function;
	}
	public TResult Evaluate(TArgument argument, bool force) {
		this.ixv(argument, force);
		return this.result;
	}
	protected override Delegate GetDelegate() {
		return this.function;
	}
	protected override void Compute(object argument) {
		this.result = this.function((TArgument)argument);
	}
}
