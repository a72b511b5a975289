/*
 * Mesh shadings keep their vertex data as one flat list of doubles, decoded from the shading
 * stream on first use and cached. Points, colours, tint values and shared-edge flags live in
 * consecutive slots of that list, and each real change bumps a version counter. SaveData can
 * recompute bit widths and decode ranges from the current data, then encodes the values into a
 * temporary stream through Load2 and the subclass's WriteValues. It chooses Flate compression by
 * size and copies the bytes into the shading stream. The nested codecs pack and unpack big-endian
 * integers, byte by byte or bit by bit, and map them through decode ranges.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Functions;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content.Patterns;

/// <summary>
/// Represents a base class for shadings defined by a mesh of vertices.
/// </summary>
public abstract class PdfMeshShading : PdfShading, IEnumerable
{
	#region Fields

	/// <summary>
	/// Null until the stream is decoded by GetValues or EnsureValuesLoaded, and set back to null by
	/// Reset. Accessors such as GetValue, GetPoint and GetValueSegment index it directly, so values
	/// must already be loaded before they are called.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ValueList<double> meshValues;
	/// <summary>
	/// Version recorded by Load2 when values were last encoded; a difference from version means
	/// there are unsaved edits.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int savedVersion;
	/// <summary>
	/// Bumped by ReserveValues, by SetValue and SetPoint only when a slot really changes, and by
	/// the constructor when shared-edge elements are enabled.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int version;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor bitsPerCoordinateEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898142610), PdfObjectType2.Number, 197, PdfVersion.PDF_1_0, PdfRequirement.Required, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor bitsPerComponentEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898142650), PdfObjectType2.Number, 197, PdfVersion.PDF_1_0, PdfRequirement.Required, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor bitsPerFlagEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898142625), PdfObjectType2.Number, 197, PdfVersion.PDF_1_0, PdfRequirement.Required, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor decodeEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898142675), PdfObjectType2.Array, 197, PdfVersion.PDF_1_0, PdfRequirement.Required, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor functionEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898161083), PdfObjectType2.Object, 198, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

	/// <summary>
	/// Allowed widths in ascending order; ChooseBitCount walks them from the start, so it settles
	/// on the smallest width that meets its tests.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly int[] coordinateBitCounts = {1, 2, 4, 8, 12, 16, 24, 32};

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly int[] componentBitCounts = {1, 2, 4, 8, 12, 16};

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly int[] flagBitCounts = {2, 4, 8};

	#endregion

	#region Constructors

	private protected PdfMeshShading(PdfDictionary dictionary) : base(dictionary)
	{

	}

	/// <summary>
	/// A new shading starts with an empty, already-loaded list, so GetValues never reads the stream
	/// for it.
	/// </summary>
	private protected PdfMeshShading(PdfShadingType type, IList<PdfFunction> function, PdfColorSpace colorSpace, bool hasSharedEdgeElements)
		: base(type, colorSpace)
	{
		meshValues = new ValueList<double>();

		if (function != null)
		{
			// Runs while the list is still empty, so the setter's checks against existing values
			// cannot throw here.
			Function = function;
		}

		if (hasSharedEdgeElements)
		{
			blik.AsStream().Filters.AddFilter(PdfFilterType.FlateDecode);
			// Makes version differ from savedVersion, so CanAssignOwner reports unsaved data even
			// before any value is added.
			version++;
		}
	}

	#endregion

	#region Properties

	/// <summary>
	/// Gets the number of bits used to represent each vertex coordinate. Values are 1, 2, 4, 8, 12, 16, 24, and 32.
	/// </summary>
	public int BitsPerCoordinate
	{
		get => ((PdfInteger) blik.GetEntry(bitsPerCoordinateEntry)).Value;
	}

	private protected void SetBitsPerCoordinate(int value)
	{
		// The stream is decoded before the entry changes, so the values are not first loaded after
		// the new setting is in place.
		EnsureValuesLoaded();
		PdfEntryDescriptor key = bitsPerCoordinateEntry;
		// Array.IndexOf returns -1 for any width not listed; for example, 10 throws while 12 is
		// accepted.
		if (Array.IndexOf(coordinateBitCounts, value) < 0)
		{
			throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898142610), value, FormatHelpers.FormatList(new object[] { coordinateBitCounts }));
		}
		blik.SetEntry(key, PdfInteger.Create(value));
	}

	/// <summary>
	/// Gets the number of bits used to represent each colour component. Values are 1, 2, 4, 8, 12, and 16.
	/// </summary>
	public int BitsPerComponent
	{
		get => ((PdfInteger) blik.GetEntry(bitsPerComponentEntry)).Value;
	}

	private protected void SetBitsPerComponent(int value)
	{
		EnsureValuesLoaded();
		PdfEntryDescriptor key = bitsPerComponentEntry;
		if (Array.IndexOf(componentBitCounts, value) < 0)
		{
			throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898142650), value, FormatHelpers.FormatList(new object[] { componentBitCounts }));
		}
		blik.SetEntry(key, PdfInteger.Create(value));
	}

	private protected int GetBitsPerFlag()
	{
		return ((PdfInteger) blik.GetEntry(bitsPerFlagEntry)).Value;
	}

	private protected void SetBitsPerFlag(int value)
	{
		EnsureValuesLoaded();
		PdfEntryDescriptor key = bitsPerFlagEntry;
		if (Array.IndexOf(flagBitCounts, value) < 0)
		{
			throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898142656), value, FormatHelpers.FormatList(new object[] { flagBitCounts }));
		}
		blik.SetEntry(key, PdfInteger.Create(value));
	}

	/// <summary>
	/// Gets or sets the ranges used to decode coordinate and colour component values.
	/// </summary>
	public PdfNumberRangeCollection Decode
	{
		set
		{
			Guard.ThrowIfNull(value, ResourceStrings.ResolveString(1898425893));
			// Two coordinate ranges plus one per component: a function gives 3 ranges, and a
			// three-colorant space without a function gives 5.
			int size = 2 + GetComponentCount();
			if (value.Count != size)
			{
				throw new ArgumentException(FormatHelpers.FormatIndex(size), ResourceStrings.ResolveString(1898142675));
			}
			EnsureValuesLoaded();
			blik.SetEntry(decodeEntry, value.items.GetWritable(false));
		}
	}

	/// <summary>
	/// Gets or sets the function(s) used to map tint values to colours.
	/// </summary>
	/// <value>Collection of <see cref="PdfFunction"/> objects or <c>null</c>.</value>
	/// <exception cref="InvalidOperationException">
	/// Function cannot be added or removed after mesh values have been added.
	/// </exception>
	/// <exception cref="ArgumentNullException"><paramref name="value"/> contains no functions.</exception>
	public IList<PdfFunction> Function
	{
		get => bliq(functionEntry);
		set
		{
			// Switching between tint values and direct colours changes how many slots each vertex
			// uses (GetComponentCount gives 1 or ColorantCount), so it is refused once values
			// exist. Replacing one function list with another is allowed, and setting null when
			// there is no function does nothing.
			bool hadFunction = HasFunction();
			if (value == null)
			{
				if (hadFunction)
				{
					if (GetValues().Count > 0)
					{
						throw new InvalidOperationException(ResourceStrings.ResolveString(1898142703));
					}
				}
				else
				{
					return;
				}
			}
			else if (!hadFunction && GetValues().Count > 0)
			{
				throw new InvalidOperationException(ResourceStrings.ResolveString(1898142703));
			}

			// An empty list is rejected with ArgumentNullException; null removes the entry.
			blir(functionEntry, value == null || value.Count != 0 ? value : throw new ArgumentNullException(ResourceStrings.ResolveString(1898141742)), 1);

			// An existing Decode array is rebuilt, keeping its two coordinate ranges, so its
			// length matches the new component count that the Decode setter checks.
			if (blik.ContainsKey(decodeEntry.GetPdfName()))
			{
				PdfNumberRangeCollection decode = Decode;
				Decode = BuildDecodeRanges(decode[0], decode[1], value, ColorSpace);
			}
		}
	}

	#endregion

	#region Methods

	private protected abstract ValueList<double> ReadValues(Stream stream);

	private protected abstract void WriteValues(Stream stream);

	private protected abstract IEnumerator EnumerateElements();

	private protected abstract IEnumerator<Slice2<double>> EnumerateCoordinates();

	private protected abstract IEnumerator<Slice2<double>> EnumerateComponents();

	/// <summary>
	/// The presence of the function entry alone decides whether each vertex carries one tint value
	/// or a full colour.
	/// </summary>
	internal bool HasFunction()
	{
		return blik.ContainsKey(functionEntry.GetPdfName());
	}

	internal int GetComponentCount()
	{
		if (HasFunction())
		{
			return 1;
		}
		return ColorSpace.ColorantCount;
	}

	private protected int GetValueCount()
	{
		// -1 means not yet loaded, which callers can tell apart from a loaded but empty list (0).
		return meshValues is null ? -1 : meshValues.Count;
	}

	private ValueList<double> GetValues()
	{
		if (meshValues is null)
		{
			// Reads the decoded stream data; the result is cached, so later calls return the same
			// list.
			using var stream = blik.AsStream().Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default);
			meshValues = ReadValues(stream);
		}
		return meshValues;
	}

	/// <summary>
	/// Loads the values, passes the capacity to bbqc and bumps version, so the data is treated as
	/// changed even if no slot is written afterwards.
	/// </summary>
	private protected ValueList<double> ReserveValues(int capacity)
	{
		var values = GetValues();
		values.bbqc(capacity);
		version++;
		return values;
	}

	private protected Slice2<double> GetValueSegment(int index, int length)
	{
		return new Slice2<double>(meshValues, index, length);
	}

	internal double GetValue(int index)
	{
		return meshValues[index];
	}

	/// <summary>
	/// Turns a stored value into the integer written to the stream, in the range 0..max. Values
	/// outside the decode range by no more than the small tolerance are clamped to 0 or max;
	/// anything further out throws, and value is passed along to the error message.
	/// </summary>
	private protected uint MapCoordinate(int index, in RangeMapping range, uint max, int value)
	{
		double actual = GetValue(index);
		double normalized = range.Map(actual);
		if (normalized < 0)
		{
			if (actual >= range.GetSourceFirst() - 9.9999997473787516E-05)
			{
				return 0;
			}
			else
			{
				throw new InvalidOperationException(ContentFormatter.FormatBoolOperand(value, true, actual));
			}
		}
		else if (normalized > max)
		{
			if (actual <= range.GetSourceLast() + 9.9999997473787516E-05)
			{
				return max;
			}
			else
			{
				throw new InvalidOperationException(ContentFormatter.FormatBoolOperand(value, false, actual));
			}
		}

		// normalized is not negative here, so adding 0.5 before truncation rounds to nearest:
		// 127.5 becomes 128, 127.4 becomes 127.
		return (uint) (normalized + 0.5);
	}

	/// <summary>
	/// Assigns through a reference into the list, and bumps version only when the value differs, so
	/// rewriting the same number does not mark the data dirty.
	/// </summary>
	private void SetValue(int index, double value)
	{
		ref double actual = ref meshValues.bbqb(index);
		if (value != actual)
		{
			actual = value;
			version++;
		}
	}

	internal PdfMeshSharedEdge GetSharedEdge(int index)
	{
		// Shared-edge flags are stored as doubles in the same list and cast back to the enum.
		return (PdfMeshSharedEdge) meshValues[index];
	}

	/// <summary>
	/// A point takes two consecutive slots, x at index and y at index + 1.
	/// </summary>
	internal PdfPoint GetPoint(int index)
	{
		return new PdfPoint(meshValues[index], meshValues[index + 1]);
	}

	internal void SetPoint(int index, PdfPoint value)
	{
		ref double x = ref meshValues.bbqb(index);
		if (value.X != x)
		{
			x = value.X;
			version++;
		}

		ref double y = ref meshValues.bbqb(index + 1);
		if (value.Y != y)
		{
			y = value.Y;
			version++;
		}
	}

	internal bool HasValue(int index)
	{
		// NaN in a slot marks a value that is absent.
		return !double.IsNaN(meshValues[index]);
	}

	/// <summary>
	/// Writes both coordinates without bumping version, so this alone does not make SaveData
	/// rewrite the stream.
	/// </summary>
	internal void SetPointRaw(int index, PdfPoint value)
	{
		meshValues[index] = value.X;
		meshValues[index + 1] = value.Y;
	}

	internal PdfColor GetColor(int index)
	{
		var space = ColorSpace;
		// Reads ColorantCount consecutive slots starting at index.
		return new PdfColor(space, ColorValue4.Create(new Slice2<double>(meshValues, index, space.ColorantCount), null, false));
	}

	internal void SetColor(int index, PdfColor value)
	{
		// With a function, each vertex holds a single tint value rather than colour components, so
		// colours cannot be written.
		if (HasFunction())
		{
			throw new InvalidOperationException(ResourceStrings.ResolveString(1898160339));
		}

		var colorSpace = ColorSpace;
		if (value.Space != ColorSpace)
		{
			throw new ArgumentException(ResourceStrings.ResolveString(1898161844), ResourceStrings.ResolveString(1898141729));
		}

		// Each component goes through SetValue, so version changes only if at least one component
		// differs.
		for (int i = 0, length = colorSpace.ColorantCount; i < length; i++)
		{
			SetValue(index + i, value[i]);
		}
	}

	internal double GetValueOrNaN(int index)
	{
		// Without a function, the slot holds a colour component rather than a tint, so NaN is
		// returned.
		if (!HasFunction())
		{
			return double.NaN;
		}
		return meshValues[index];
	}

	internal void SetValueChecked(int index, double value)
	{
		if (!HasFunction())
		{
			throw new InvalidOperationException(ResourceStrings.ResolveString(1898160545));
		}
		SetValue(index, value);
	}

	private protected void EnsureValuesLoaded()
	{
		if (meshValues is null)
		{
			using var stream = blik.AsStream().Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default);
			meshValues = ReadValues(stream);
		}
	}

	/// <summary>
	/// With hasEdgeFlags, the bit widths and decode ranges are recomputed from the current data
	/// before encoding; the widths are set before Decode. The stream is then rewritten if widths
	/// were recomputed or there are unsaved edits.
	/// </summary>
	private protected void SaveData(bool hasEdgeFlags, bool isStreamCompressed)
	{
		if (hasEdgeFlags)
		{
			ComputeDecodeRanges(GetComponentCount(), EnumerateCoordinates(), EnumerateComponents(), isStreamCompressed, out int bitsPerCoordinate, out int bitsPerComponent, out PdfNumberRangeCollection decode);
			SetBitsPerCoordinate(bitsPerCoordinate);
			SetBitsPerComponent(bitsPerComponent);

			if (ShadingType != PdfShadingType.LatticeTriangleMesh)
			{
				// Lattice meshes carry no edge flags. Compressed output uses a whole byte per
				// flag, otherwise 2 bits.
				SetBitsPerFlag(isStreamCompressed ? 8 : 2);
			}

			Decode = decode;
		}

		if (hasEdgeFlags || this.version != this.savedVersion)
		{
			using var temporaryStream = new MemoryStream();
			// Encodes the values through WriteValues and sets savedVersion to version.
			Load2(temporaryStream);
			// The cached list is kept and restored after the stream is rewritten, so the decoded
			// values stay available even if the stream update clears meshValues.
			var values = this.meshValues;

			var stream = blik.AsStream();
			// Encoded data over 256 bytes gets FlateDecode unless some filter is already present;
			// smaller data is stored with all filters removed.
			if (temporaryStream.Length > 256)
			{
				if (stream.Filters.Count == 0)
				{
					stream.Filters.AddFilter(PdfFilterType.FlateDecode);
				}
			}
			else
			{
				stream.Filters.Clear();
			}

			// The temporary stream is at its end after encoding and must be rewound before
			// copying.
			temporaryStream.Position = 0;
			using (var outputStream = stream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
			{
				temporaryStream.CopyTo(outputStream);
			}
			stream.bovb(null);

			this.meshValues = values;
		}
	}

	private protected sealed override bool CanAssignOwner()
	{
		// Reports true only while there are edits not yet encoded by Load2.
		return version != savedVersion;
	}

	private protected sealed override void Load2(Stream stream)
	{
		WriteValues(stream);
		savedVersion = version;
	}

	private protected sealed override void Reset()
	{
		// Drops the cache and forgets unsaved edits; the next access decodes the stream again.
		meshValues = null;
		version = savedVersion;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return EnumerateElements();
	}

	#endregion

	#region Methods

	/// <summary>
	/// With functions, the third range is where all first input domains overlap: the largest first
	/// value to the smallest last value. For example, domains [0, 1] and [0.2, 2] give [0.2, 1].
	/// Without a function, one range is added per colorant of the colour space.
	/// </summary>
	private protected static PdfNumberRangeCollection BuildDecodeRanges(PdfNumberRange xDomain, PdfNumberRange yDomain, IList<PdfFunction> function, PdfColorSpace colorSpace)
	{
		if (function != null)
		{
			return new PdfNumberRangeCollection(3) { xDomain, yDomain, new PdfNumberRange(function.Max(static i => i.Domain[0].First), function.Min(static i => i.Domain[0].Last)) };
		}

		var colorantRanges = colorSpace.__nc976b8d8395bf41ed03a36d7();
		var decode = new PdfNumberRangeCollection(2 + colorantRanges.Length) { xDomain, yDomain };
		for (int i = 0; i < colorantRanges.Length; i++)
		{
			var colorant = colorantRanges[i];
			decode.Add(new PdfNumberRange(colorant.isd, colorant.ise));
		}
		return decode;
	}

	/// <summary>
	/// Maps encoded integers in 0..max onto the decode ranges, for reading. Indexes 0 and 1 use the
	/// coordinate width and the rest the component width; with 8-bit coordinates max is 255.
	/// </summary>
	private protected static RangeMapping[] CreateMappings(PdfNumberRangeCollection decode, uint maxCoordinate, uint maxComponent)
	{
		var coordinateRange = new PdfNumberRange(0, maxCoordinate);
		var componentRange = new PdfNumberRange(0, maxComponent);
		var mappers = new RangeMapping[decode.Count];
		mappers[0] = new RangeMapping(coordinateRange, decode[0]);
		mappers[1] = new RangeMapping(coordinateRange, decode[1]);
		for (int i = 2; i < mappers.Length; i++)
		{
			mappers[i] = new RangeMapping(componentRange, decode[i]);
		}
		return mappers;
	}

	/// <summary>
	/// The inverse of CreateMappings: decode ranges to integers, as used for writing through
	/// MapCoordinate.
	/// </summary>
	private protected static RangeMapping[] CreateReversedMappings(PdfNumberRangeCollection decode, uint maxEncodedValue, uint maxValue)
	{
		var encodingRange = new PdfNumberRange(0, maxEncodedValue);
		var valueRange = new PdfNumberRange(0, maxValue);
		var mappers = new RangeMapping[decode.Count];
		mappers[0] = new RangeMapping(decode[0], encodingRange);
		mappers[1] = new RangeMapping(decode[1], encodingRange);
		for (int i = 2; i < mappers.Length; i++)
		{
			mappers[i] = new RangeMapping(decode[i], valueRange);
		}
		return mappers;
	}

	/// <summary>
	/// Both enumerators are drained into lists so each axis and component can be sorted separately.
	/// For each one, the range becomes a decode entry and the smallest positive gap, relative to
	/// the span, is noted. The gaps and the largest span then decide the bit widths.
	/// </summary>
	private protected static void ComputeDecodeRanges(
		int maxComponentCount,
		IEnumerator<Slice2<double>> coordinateValues,
		IEnumerator<Slice2<double>> componentValues,
		bool isStreamCompressed,
		out int bitsPerCoordinate,
		out int bitsPerComponent,
		out PdfNumberRangeCollection decode
	)
	{
		// Collect values.
		var coordinates = new List<Slice2<double>>();
		while (coordinateValues.MoveNext())
		{
			coordinates.Add(coordinateValues.Current);
		}

		// Collect values.
		var components = new List<Slice2<double>>();
		while (componentValues.MoveNext())
		{
			components.Add(componentValues.Current);
		}

		decode = new PdfNumberRangeCollection(2 + maxComponentCount);

		double lowestValue, highestValue, minValueDistance;

		var comparer = new MeshPointComparer();

		comparer.SetSortComponent(0);
		coordinates.Sort(comparer);
		FindValueRange(coordinates, 0, out lowestValue, out highestValue, out minValueDistance);
		decode.Add(lowestValue, highestValue);
		// Holds the larger of the x and y spans, once y is known.
		double totalDistance = highestValue - lowestValue;

		comparer.SetSortComponent(1);
		coordinates.Sort(comparer);
		FindValueRange(coordinates, 1, out lowestValue, out highestValue, out double valueDistance);
		decode.Add(lowestValue, highestValue);

		// Takes the smaller of the x and y relative gaps, ignoring a zero gap.
		if (valueDistance > 0 && valueDistance < minValueDistance)
		{
			minValueDistance = valueDistance;
		}

		if ((valueDistance = highestValue - lowestValue) > totalDistance)
		{
			totalDistance = valueDistance;
		}

		// A minimum gap of 0 is passed as 1, which ChooseBitCount maps to one bit. The allowed
		// error shrinks as the span grows: a span of 100 gives 0.0005 / 100 = 0.000005.
		bitsPerCoordinate = ChooseBitCount(coordinateBitCounts, minValueDistance != 0 ? minValueDistance : 1, 0.0005 / (totalDistance > 0 ? totalDistance : 1), isStreamCompressed);

		// MaxValue is a sentinel for "no positive gap seen", and MinValue makes any span larger.
		minValueDistance = double.MaxValue;
		totalDistance = double.MinValue;

		for (int component = 0; component < maxComponentCount; component++)
		{
			// Component slices are indexed from 0, so the loop counter selects the component
			// directly.
			comparer.SetSortComponent(component);
			components.Sort(comparer);
			FindValueRange(components, component, out lowestValue, out highestValue, out valueDistance);
			decode.Add(lowestValue, highestValue);

			if (valueDistance > 0 && valueDistance < minValueDistance)
			{
				minValueDistance = valueDistance;
			}

			if ((valueDistance = highestValue - lowestValue) > totalDistance)
			{
				totalDistance = valueDistance;
			}
		}

		// If no component had a positive gap, 1 is passed, giving one bit.
		bitsPerComponent = ChooseBitCount(componentBitCounts, minValueDistance != double.MaxValue ? minValueDistance : 1, 0.00392156862745098 / (totalDistance > 0 ? totalDistance : 1), isStreamCompressed);
	}

	/// <summary>
	/// Expects a non-empty list already sorted by position, so the first and last items are the
	/// extremes. Gaps not above the small tolerance are skipped, and the smallest remaining one is
	/// divided by the span. For example, 0, 2, 2.00001 and 10 give gaps 2 and 7.99999, so 2 / 10 =
	/// 0.2.
	/// </summary>
	private static void FindValueRange(List<Slice2<double>> values, int position, out double lowestValue, out double highestValue, out double segmentDistance)
	{
		lowestValue = values[0][position];
		highestValue = values[^1][position];

		if (lowestValue == highestValue)
		{
			segmentDistance = 0;
			return;
		}

		segmentDistance = double.MaxValue;
		for (int i = 1; i < values.Count; i++)
		{
			double distance = values[i][position] - values[i - 1][position];
			if (distance > 9.9999997473787516E-05 && distance < segmentDistance)
			{
				segmentDistance = distance;
			}
		}
		segmentDistance = segmentDistance / (highestValue - lowestValue);
	}

	/// <summary>
	/// Takes the first width whose step 1/max is at most a third of the minimum gap and at most
	/// twice maxError. For minDistance 0.25 and maxError 0.01: 4 bits gives step 1/15, which passes
	/// the gap test (0.2 ≤ 0.25) but fails the error test (0.033 &gt; 0.01); 8 bits passes both. If
	/// no width passes, the loop ends on the largest width.
	/// </summary>
	private static int ChooseBitCount(int[] bitCounts, double minDistance, double maxError, bool isStreamCompressed)
	{
		int bitCount = 0;

		if (minDistance == 1)
		{
			bitCount = 1;
		}
		else
		{
			for (int i = 0; i < bitCounts.Length; i++)
			{
				bitCount = bitCounts[i];
				double valueDistance = 1.0 / GetMaxValue(bitCount);
				if (minDistance >= 3 * valueDistance && maxError >= 0.5 * valueDistance)
				{
					break;
				}
			}
		}

		if (isStreamCompressed)
		{
			// Compressed output rounds up to whole bytes, for example 12 becomes 16 and 1 becomes
			// 8.
			return GetByteCount(bitCount) * 8;
		}

		return bitCount;
	}

	private protected static uint GetMaxValue(int bitCount)
	{
		// Shifting a long keeps 32 bits from overflowing: 8 gives 255 and 32 gives 4294967295.
		return (uint) ((1L << bitCount) - 1L);
	}

	private protected static int GetByteCount(int bitCount)
	{
		// Rounds up to whole bytes: 1 to 8 bits give 1, and 12 gives 2.
		return (bitCount + 7) / 8;
	}

	/// <summary>
	/// Each element is given either the function evaluator or the colour space, never both,
	/// depending on HasFunction. Elements for which null is returned are left out of the list
	/// passed to aocg.
	/// </summary>
	private protected CurveIntersector CreateMeshData<TMeshElement>(IEnumerable<TMeshElement> meshElements, object optionalContentProcessor) where TMeshElement : IPatternFactory
	{
		bool hasFunction = HasFunction();
		FunctionEvaluator function;
		PdfColorSpace colorSpace;
		if (hasFunction)
		{
			function = FunctionEvaluatorFactory.pgr(Function);
			colorSpace = null;
		}
		else
		{
			function = null;
			colorSpace = ColorSpace;
		}

		var elements = new List<MeshElement>();
		foreach (var meshElement in meshElements)
		{
			var element = meshElement.__ncb055eb65bc5506eeab183ff(hasFunction, function, colorSpace, optionalContentProcessor);
			if (element != null)
			{
				elements.Add(element);
			}
		}

		return MeshElement.aocg(elements);
	}

	#endregion Methods

	/// <summary>
	/// Compares mesh value records based on the specified index.
	/// </summary>
	private sealed class MeshPointComparer : IComparer<Slice2<double>>
	{

		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int sortComponent;

		#endregion

		public int GetSortComponent()
		{
			return sortComponent;
		}

		public void SetSortComponent(int value)
		{
			sortComponent = value;
		}

		/// <summary>
		/// Orders slices by the value at the chosen position; Sort uses whatever position was set
		/// last.
		/// </summary>
		public int Compare(Slice2<double> x, Slice2<double> y)
		{
			return x[GetSortComponent()].CompareTo(y[GetSortComponent()]);
		}
	}

	/// <summary>
	/// Shares a byte buffer and a cursor between reads and writes. This base class handles only
	/// byte-aligned widths (8, 16, 24, 32), most significant byte first. Other widths read as 0 and
	/// write nothing.
	/// </summary>
	private protected class MeshByteCodec
	{

		#region Constructors

		protected MeshByteCodec(int bufferLength)
		{
			buffer = new byte[bufferLength];
		}

		#endregion

		/// <summary>
		/// Every width is validated first. If any width is not a multiple of 8, the bit-level codec
		/// is returned instead.
		/// </summary>
		public static MeshByteCodec Create(int bufferLength, int coordinateBitCount, int componentBitCount, int edgeFlagBitCount)
		{
			if (Array.IndexOf(PdfMeshShading.coordinateBitCounts, coordinateBitCount) < 0)
			{
				throw new InvalidOperationException(ResourceStrings.ResolveString(1898142610) + FormatHelpers.FormatList(new object[] { PdfMeshShading.coordinateBitCounts }).Substring(8));
			}
			if (Array.IndexOf(PdfMeshShading.componentBitCounts, componentBitCount) < 0)
			{
				throw new InvalidOperationException(ResourceStrings.ResolveString(1898142650) + FormatHelpers.FormatList(new object[] { PdfMeshShading.componentBitCounts }).Substring(8));
			}
			if (Array.IndexOf(PdfMeshShading.flagBitCounts, edgeFlagBitCount) < 0)
			{
				throw new InvalidOperationException(ResourceStrings.ResolveString(1898142625) + FormatHelpers.FormatList(new object[] { PdfMeshShading.flagBitCounts }).Substring(8));
			}

			if (coordinateBitCount % 8 != 0 || componentBitCount % 8 != 0 || edgeFlagBitCount % 8 != 0)
			{
				return new MeshBitCodec(bufferLength);
			}

			return new MeshByteCodec(bufferLength);
		}

		public virtual int FillBuffer(Stream stream, int totalByteCount)
		{
			// Returns the number of bytes actually read, which may be fewer than asked at the end
			// of the stream. The cursor restarts at 0.
			int byteCount = StreamExtensions2.ReadBlock(stream, buffer, 0, totalByteCount);
			position = 0;
			return byteCount;
		}

		public int FillBufferAt(Stream stream, int additionalByteCount, int offset)
		{
			// Reads into the buffer at offset without moving the cursor, for example after bytes
			// already kept at the start.
			return StreamExtensions2.ReadBlock(stream, buffer, offset, additionalByteCount);
		}

		public virtual void FlushBuffer(Stream stream, int byteCount)
		{
			stream.Write(buffer, 0, byteCount);
			position = 0;
		}

		protected virtual uint ReadBits(int bitCount)
		{
			uint value;
			switch (bitCount)
			{
				case 8:
					value = buffer[position];
					position++;
					break;
				case 16:
					// Big-endian: bytes 0x12 and 0x34 give 0x1234.
					value = (uint) buffer[position] << 8 | buffer[position + 1];
					position += 2;
					break;
				case 24:
					value = (uint) buffer[position] << 16 | (uint) buffer[position + 1] << 8 | buffer[position + 2];
					position += 3;
					break;
				case 32:
					value = (uint) buffer[position] << 24 | (uint) buffer[position + 1] << 16 | (uint) buffer[position + 2] << 8 | buffer[position + 3];
					position += 4;
					break;
				default:
					value = 0u;
					break;
			}

			return value;
		}

		protected virtual void WriteBits(uint value, int bitCount)
		{
			switch (bitCount)
			{
				case 8:
					buffer[position] = (byte) value;
					position++;
					break;
				case 16:
					buffer[position] = (byte) (value >> 8);
					buffer[position + 1] = (byte) value;
					position += 2;
					break;
				case 24:
					buffer[position] = (byte) (value >> 16);
					buffer[position + 1] = (byte) (value >> 8);
					buffer[position + 2] = (byte) value;
					position += 3;
					break;
				case 32:
					buffer[position] = (byte) (value >> 24);
					buffer[position + 1] = (byte) (value >> 16);
					buffer[position + 2] = (byte) (value >> 8);
					buffer[position + 3] = (byte) value;
					position += 4;
					break;
			}
		}

		public PdfMeshSharedEdge ReadSharedEdge(int bitCount)
		{
			return (PdfMeshSharedEdge) ReadBits(bitCount);
		}

		public void WriteSharedEdge(PdfMeshSharedEdge value, int bitCount)
		{
			WriteBits((uint) value, bitCount);
		}

		#region Fields

		protected readonly byte[] buffer;
		protected int position;

		#endregion

		public void ReadCoordinates(ValueList<double> values, RangeMapping[] mappers, int bitCount)
		{
			// Appends x and then y, mapped through the first two mappings.
			values.bbqd(mappers[0].Map(ReadBits(bitCount)));
			values.bbqd(mappers[1].Map(ReadBits(bitCount)));
		}

		public void WriteCoordinates(PdfMeshShading mesh, int index, RangeMapping[] mappers, uint maxCoordinate, int bitCount)
		{
			// The trailing 0 or 1 identifies the coordinate in the out-of-range error message.
			WriteBits(mesh.MapCoordinate(index, in mappers[0], maxCoordinate, 0), bitCount);
			WriteBits(mesh.MapCoordinate(index + 1, in mappers[1], maxCoordinate, 1), bitCount);
		}

		public void ReadComponents(ValueList<double> values, int componentCount, RangeMapping[] mappers, int bitCount)
		{
			for (int i = 0; i < componentCount; i++)
			{
				// Component mappings start at index 2, after the two coordinate mappings.
				values.bbqd(mappers[2 + i].Map(ReadBits(bitCount)));
			}
		}

		public void WriteComponents(PdfMeshShading mesh, int index, int componentCount, RangeMapping[] mappers, uint maxComponent, int bitCount)
		{
			for (int i = 0; i < componentCount; i++)
			{
				int mapperIndex = 2 + i;
				WriteBits(mesh.MapCoordinate(index + i, in mappers[mapperIndex], maxComponent, mapperIndex), bitCount);
			}
		}
	}

	/// <summary>
	/// bitBuffer holds pending bits, and bitIndex is the position of the highest unused bit, or -1
	/// when none is pending. For example, reading 4 bits from an empty state loads one byte
	/// (bitIndex 7), returns bits 7..4, and leaves bitIndex at 3.
	/// </summary>
	private sealed class MeshBitCodec : MeshByteCodec
	{
		public MeshBitCodec(int bufferLength) : base(bufferLength)
		{

		}

		#region Fields

		private uint bitBuffer;
		private int bitIndex = -1;

		#endregion

		public override int FillBuffer(Stream stream, int byteCount)
		{
			// Leftover bits from the previous buffer are discarded.
			bitIndex = -1;
			return base.FillBuffer(stream, byteCount);
		}

		public override void FlushBuffer(Stream stream, int byteCount)
		{
			// Bits still pending here are padded with zeros to a whole byte and written.
			if (bitIndex >= 0)
				base.WriteBits((bitBuffer << (7 - bitIndex)) & 0xFF, 8);
			// Clears the pending state before the base resets the cursor.
			bitIndex = -1;
			base.FlushBuffer(stream, byteCount);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void FillBits(int bitCount)
		{
			// Loads whole bytes until at least bitCount bits are pending.
			while (bitIndex < bitCount - 1)
			{
				bitBuffer = (bitBuffer << 8) | (uint) base.ReadBits(8);
				bitIndex += 8;
			}
		}

		protected override uint ReadBits(int bitCount)
		{
			switch (bitCount)
			{
				case 1:
					FillBits(1);
					uint value1 = (bitBuffer >> bitIndex-- & 1);
					return value1;
				case 2:
					FillBits(2);
					uint value2 = (bitBuffer >> bitIndex - 1 & 3);
					bitIndex -= 2;
					return value2;
				case 4:
					FillBits(4);
					uint value4 = (bitBuffer >> bitIndex - 3 & 15);
					bitIndex -= 4;
					return value4;
				case 8:
					// With no pending bits the data is byte-aligned, so the base byte read is used
					// directly.
					if (bitIndex == -1)
					{
						return base.ReadBits(bitCount);
					}
					FillBits(8);
					uint value8 = (bitBuffer >> bitIndex - 7 & 255);
					bitIndex -= 8;
					return value8;
				case 12:
					FillBits(12);
					uint value12 = (bitBuffer >> bitIndex - 11 & 4095);
					bitIndex -= 12;
					return value12;
				case 16:
					if (bitIndex == -1)
					{
						return base.ReadBits(bitCount);
					}
					FillBits(16);
					uint value16 = (bitBuffer >> bitIndex - 15 & 65535);
					bitIndex -= 16;
					return value16;
				case 24:
					if (bitIndex == -1)
					{
						return base.ReadBits(bitCount);
					}
					FillBits(24);
					uint value24 = (bitBuffer >> bitIndex - 23 & 16777215);
					bitIndex -= 24;
					return value24;
				case 32:
					if (bitIndex == -1)
					{
						return base.ReadBits(bitCount);
					}
					// A 32-bit value is read as two 16-bit halves, so the pending bits plus the
					// new ones always fit in the 32-bit bitBuffer.
					FillBits(16);
					uint value32 = (bitBuffer >> bitIndex - 15 & 65535);
					bitIndex -= 16;
					FillBits(16);
					uint value32_ = (bitBuffer >> bitIndex - 15 & 65535);
					bitIndex -= 16;
					return (value32 << 16) | value32_;
			}
			return 0;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void FlushBits()
		{
			// Emits whole bytes from the top of the pending bits, leaving fewer than 8 pending.
			while (bitIndex >= 7)
			{
				uint value = (bitBuffer >> bitIndex - 7 & 255);
				base.WriteBits(value, 8);
				bitIndex -= 8;
			}
		}

		protected override void WriteBits(uint value, int bitCount)
		{
			switch (bitCount)
			{
				case 1:
					// From the empty state each bit raises bitIndex by one; after eight 1-bit
					// writes bitIndex reaches 7, and one byte is flushed, leaving -1.
					bitBuffer = ((bitBuffer << 1) | value & 1);
					bitIndex++;
					FlushBits();
					break;
				case 2:
					bitBuffer = ((bitBuffer << 2) | value & 3);
					bitIndex += 2;
					FlushBits();
					break;
				case 4:
					bitBuffer = ((bitBuffer << 4) | value & 15);
					bitIndex += 4;
					FlushBits();
					break;
				case 8:
					// Aligned writes skip the bit buffer entirely.
					if (bitIndex == -1)
					{
						base.WriteBits(value, bitCount);
						return;
					}
					bitBuffer = ((bitBuffer << 8) | value & 255);
					bitIndex += 8;
					FlushBits();
					break;
				case 12:
					bitBuffer = ((bitBuffer << 12) | value & 4095);
					bitIndex += 12;
					FlushBits();
					break;
				case 16:
					if (bitIndex == -1)
					{
						base.WriteBits(value, bitCount);
						return;
					}
					bitBuffer = ((bitBuffer << 16) | value & 65535);
					bitIndex += 16;
					FlushBits();
					break;
				case 24:
					if (bitIndex == -1)
					{
						base.WriteBits(value, bitCount);
						return;
					}
					bitBuffer = ((bitBuffer << 24) | value & 16777215);
					bitIndex += 24;
					FlushBits();
					break;
				case 32:
					if (bitIndex == -1)
					{
						base.WriteBits(value, bitCount);
						return;
					}
					// Written as the high half and then the low half, flushing after each, so the
					// pending bits never exceed the width of bitBuffer.
					bitBuffer = ((bitBuffer << 16) | value >> 16);
					bitIndex += 16;
					FlushBits();
					bitBuffer = ((bitBuffer << 16) | value & 65535);
					bitIndex += 16;
					FlushBits();
					break;
			}
		}
	}
}
