using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Functions;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content.Patterns;

/// <summary>
/// Represents the Coons patch mesh shading.
/// </summary>
public sealed class PdfCoonsPatchMeshShading : PdfMeshShading, IEnumerable<PdfMeshPatch>
{
	/// <summary>
	/// Registers a factory so that shading dictionaries read from a document are wrapped as this
	/// type through the private constructor.
	/// </summary>
	static PdfCoonsPatchMeshShading() => PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfCoonsPatchMeshShading>(dictionary => new PdfCoonsPatchMeshShading(dictionary)));

	/// <summary>
	/// Used only by the registered factory; it wraps an existing dictionary and copies nothing.
	/// </summary>
	private PdfCoonsPatchMeshShading(PdfDictionary dictionary)
		: base(dictionary)
	{ }

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfCoonsPatchMeshShading"/> class that specifies shading for packing.
	/// </summary>
	/// <param name="function">The input/output mapping function.</param>
	/// <param name="colorSpace">The color space.</param>
	public PdfCoonsPatchMeshShading(IList<PdfFunction> function = null, PdfColorSpace colorSpace = null)
		: base(PdfShadingType.CoonsPatchMesh, function, colorSpace, false)
	{ }

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfCoonsPatchMeshShading"/> class for adding new patches.
	/// </summary>
	/// <param name="bitsPerCoordinate">The number of bits per vertex to be packed in the shading's bit stream.</param>
	/// <param name="bitsPerComponent">The number of bits per colour component to be packed in the shading's bit stream.</param>
	/// <param name="bitsPerFlag">The number of bits per shared edge flag in each patch.</param>
	/// <param name="decodeX">The size of the bounding box along the X axis.</param>
	/// <param name="decodeY">The size of the bounding box along the Y axis.</param>
	/// <param name="function">The input/output mapping function.</param>
	/// <param name="colorSpace">The color space.</param>
	public PdfCoonsPatchMeshShading(int bitsPerCoordinate, int bitsPerComponent, int bitsPerFlag, PdfNumberRange decodeX, PdfNumberRange decodeY, IList<PdfFunction> function = null, PdfColorSpace colorSpace = null)
		: base(PdfShadingType.CoonsPatchMesh, function, colorSpace, true)
	{
		// The bit widths are set before Decode is built, which matches the order the patch bit
		// stream is packed in.
		SetBitsPerCoordinate(bitsPerCoordinate);
		SetBitsPerComponent(bitsPerComponent);
		InitializeBitsPerFlag(bitsPerFlag);
		Decode = PdfMeshShading.BuildDecodeRanges(decodeX, decodeY, Function, ColorSpace);
	}

	/// <summary>
	/// Gets the shading type.
	/// </summary>
	/// <value>The shading type.</value>
	public override PdfShadingType ShadingType => PdfShadingType.CoonsPatchMesh;

	/// <summary>
	/// Gets the number of bits per shared edge flag in each patch.
	/// </summary>
	/// <value>The number of bits.</value>
	public int BitsPerFlag => GetBitsPerFlag();

	private void InitializeBitsPerFlag(int value) => SetBitsPerFlag(value);

	/// <summary>
	/// Adds patch with <see cref="PdfMeshSharedEdge.None"/> flag that will be packed in the shading's bit stream.
	/// </summary>
	/// <param name="vertex00">The patch vertex (1).</param>
	/// <param name="point01">The control point (1).</param>
	/// <param name="point02">The control point (2).</param>
	/// <param name="vertex03">The patch vertex (2).</param>
	/// <param name="point13">The control point (3).</param>
	/// <param name="point23">The control point (4).</param>
	/// <param name="vertex33">The patch vertex (3).</param>
	/// <param name="point32">The control point (5).</param>
	/// <param name="point31">The control point (6).</param>
	/// <param name="vertex30">The patch vertex (4).</param>
	/// <param name="point20">The control point (7).</param>
	/// <param name="point10">The control point (8).</param>
	public void Add(
		PdfMeshVertex vertex00, PdfPoint point01, PdfPoint point02,
		PdfMeshVertex vertex03, PdfPoint point13, PdfPoint point23,
		PdfMeshVertex vertex33, PdfPoint point32, PdfPoint point31,
		PdfMeshVertex vertex30, PdfPoint point20, PdfPoint point10)
	{
		// With a function, each vertex carries one parametric value instead of per-colorant
		// components. Every vertex must follow the same mode, or the value layout would not match
		// what the enumerator and writer expect.
		var paramColor = HasFunction();
		ValueList<double> values;
		int colorantCount;

		if (paramColor)
		{
			if (!vertex00.IsColorParametric)
				throw new ArgumentException(nameof(vertex00), nameof(vertex00));

			if (!vertex03.IsColorParametric)
				throw new ArgumentException(nameof(vertex03), nameof(vertex03));

			if (!vertex33.IsColorParametric)
				throw new ArgumentException(nameof(vertex33), nameof(vertex33));

			if (!vertex30.IsColorParametric)
				throw new ArgumentException(nameof(vertex30), nameof(vertex30));

			colorantCount = 0;
			// A full patch holds one flag, 12 points of two coordinates each and 4 colors of one
			// parameter: 1 + 24 + 4 = 29 values.
			values = ReserveValues(1 + 2 * 12 + 4 * 1);
		}
		else
		{
			if (vertex00.IsColorParametric)
				throw new ArgumentException(nameof(vertex00), nameof(vertex00));

			if (vertex03.IsColorParametric)
				throw new ArgumentException(nameof(vertex03), nameof(vertex03));

			if (vertex33.IsColorParametric)
				throw new ArgumentException(nameof(vertex33), nameof(vertex33));

			if (vertex30.IsColorParametric)
				throw new ArgumentException(nameof(vertex30), nameof(vertex30));

			// Colors are stored only as component numbers, so every vertex must be in the
			// shading's own color space for the numbers to mean the same thing.
			var colorSpace = ColorSpace;

			if (vertex00.Color.Space != colorSpace)
				throw new ArgumentException(nameof(vertex00), nameof(vertex00));

			if (vertex03.Color.Space != colorSpace)
				throw new ArgumentException(nameof(vertex03), nameof(vertex03));

			if (vertex33.Color.Space != colorSpace)
				throw new ArgumentException(nameof(vertex33), nameof(vertex33));

			if (vertex30.Color.Space != colorSpace)
				throw new ArgumentException(nameof(vertex30), nameof(vertex30));

			colorantCount = colorSpace.ColorantCount;
			// For example, with 3 colorants this is 1 + 24 + 12 = 37 values. The enumerator steps
			// over a full patch as 25 + 4 * colorantCount, which is the same count.
			values = ReserveValues(1 + 2 * 12 + 4 * colorantCount);
		}

		// A flag of 0 marks a patch with no shared edge. The enumerator reads this first value to
		// decide the layout of the rest.
		values.Add(0);
		// The coordinate order (00, 01, 02, 03, 13, 23, 33, 32, 31, 30, 20, 10) follows the
		// boundary of the patch. The enumerator and the writer depend on these exact offsets:
		// point00 at +1, point01 at +3, point02 at +5 and point03 at +7.
		values.Add(vertex00.Point.X);
		values.Add(vertex00.Point.Y);
		values.Add(point01.X);
		values.Add(point01.Y);
		values.Add(point02.X);
		values.Add(point02.Y);
		values.Add(vertex03.Point.X);
		values.Add(vertex03.Point.Y);
		values.Add(point13.X);
		values.Add(point13.Y);
		values.Add(point23.X);
		values.Add(point23.Y);
		values.Add(vertex33.Point.X);
		values.Add(vertex33.Point.Y);
		values.Add(point32.X);
		values.Add(point32.Y);
		values.Add(point31.X);
		values.Add(point31.Y);
		values.Add(vertex30.Point.X);
		values.Add(vertex30.Point.Y);
		values.Add(point20.X);
		values.Add(point20.Y);
		values.Add(point10.X);
		values.Add(point10.Y);

		if (paramColor)
		{
			values.Add(vertex00.ColorParameter);
			values.Add(vertex03.ColorParameter);
			values.Add(vertex33.ColorParameter);
			values.Add(vertex30.ColorParameter);
		}
		else
		{
			// Colors follow all 24 coordinates, so color00 starts at +25 and color03 at +25 +
			// colorantCount.
			for (int colorant = 0; colorant < colorantCount; colorant++)
				values.Add(vertex00.Color[colorant]);

			for (int colorant = 0; colorant < colorantCount; colorant++)
				values.Add(vertex03.Color[colorant]);

			for (int colorant = 0; colorant < colorantCount; colorant++)
				values.Add(vertex33.Color[colorant]);

			for (int colorant = 0; colorant < colorantCount; colorant++)
				values.Add(vertex30.Color[colorant]);
		}
	}

	/// <summary>
	/// Adds shared patch that will be packed in the shading's bit stream.
	/// </summary>
	/// <param name="edgeFlag">The edge flag.</param>
	/// <param name="point13">The control point (3).</param>
	/// <param name="point23">The control point (4).</param>
	/// <param name="vertex33">The patch vertex (3).</param>
	/// <param name="point32">The control point (5).</param>
	/// <param name="point31">The control point (6).</param>
	/// <param name="vertex30">The patch vertex (4).</param>
	/// <param name="point20">The control point (7).</param>
	/// <param name="point10">The control point (8).</param>
	public void Add(
		PdfMeshSharedEdge edgeFlag,
		PdfPoint point13, PdfPoint point23,
		PdfMeshVertex vertex33, PdfPoint point32, PdfPoint point31,
		PdfMeshVertex vertex30, PdfPoint point20, PdfPoint point10)
	{
		// Only Edge1 to Edge3 are accepted here. A patch with no shared edge must use the overload
		// that takes all four vertices.
		if (edgeFlag < PdfMeshSharedEdge.Edge1 || edgeFlag > PdfMeshSharedEdge.Edge3)
			throw new ArgumentOutOfRangeException(nameof(edgeFlag), edgeFlag, FormatHelpers.FormatPairValues(PdfMeshSharedEdge.Edge1, PdfMeshSharedEdge.Edge3));

		var paramColor = HasFunction();
		ValueList<double> values;
		int colorantCount;

		if (paramColor)
		{
			if (!vertex33.IsColorParametric)
				throw new ArgumentException(nameof(vertex33), nameof(vertex33));

			if (!vertex30.IsColorParametric)
				throw new ArgumentException(nameof(vertex30), nameof(vertex30));

			colorantCount = 0;
			// A shared patch holds one flag, 8 points of two coordinates each and 2 colors: 1 + 16
			// + 2 = 19 values in parametric mode.
			values = ReserveValues(1 + 2 * 8 + 2 * 1);
		}
		else
		{
			if (vertex33.IsColorParametric)
				throw new ArgumentException(nameof(vertex33), nameof(vertex33));

			if (vertex30.IsColorParametric)
				throw new ArgumentException(nameof(vertex30), nameof(vertex30));

			var colorSpace = ColorSpace;

			if (vertex33.Color.Space != colorSpace)
				throw new ArgumentException(nameof(vertex33), nameof(vertex33));

			if (vertex30.Color.Space != colorSpace)
				throw new ArgumentException(nameof(vertex30), nameof(vertex30));

			colorantCount = colorSpace.ColorantCount;
			values = ReserveValues(1 + 2 * 8 + 2 * colorantCount);
		}

		// A shared patch takes its first edge from the previous patch, so it cannot be the first
		// entry. The check runs after ReserveValues, so a failing call may still have reserved
		// capacity.
		if (values.Count == 0)
			throw new InvalidOperationException($"Call the {nameof(Add)} overload with {nameof(PdfMeshPatch)} parameters on an empty array first.");

		// The flag value is stored as a number. The enumerator maps it back to the previous
		// patch's edge: Edge1 uses 03-13-23-33, Edge2 uses 33-32-31-30, and Edge3 uses
		// 30-20-10-00.
		values.Add((int)edgeFlag);
		values.Add(point13.X);
		values.Add(point13.Y);
		values.Add(point23.X);
		values.Add(point23.Y);
		values.Add(vertex33.Point.X);
		values.Add(vertex33.Point.Y);
		values.Add(point32.X);
		values.Add(point32.Y);
		values.Add(point31.X);
		values.Add(point31.Y);
		values.Add(vertex30.Point.X);
		values.Add(vertex30.Point.Y);
		values.Add(point20.X);
		values.Add(point20.Y);
		values.Add(point10.X);
		values.Add(point10.Y);

		if (paramColor)
		{
			values.Add(vertex33.ColorParameter);
			values.Add(vertex30.ColorParameter);
		}
		else
		{
			for (int colorant = 0; colorant < colorantCount; colorant++)
				values.Add(vertex33.Color[colorant]);

			for (int colorant = 0; colorant < colorantCount; colorant++)
				values.Add(vertex30.Color[colorant]);
		}
	}

	/// <summary>
	/// Routes a patch to the matching overload by its flag, so shared patches keep their shared
	/// form instead of being expanded.
	/// </summary>
	internal void AddPatch(PdfMeshPatch patch)
	{
		if (patch.SharedEdge == PdfMeshSharedEdge.None)
		{
			Add(
				patch.Vertex00, patch.Point01, patch.Point02,
				patch.Vertex03, patch.Point13, patch.Point23,
				patch.Vertex33, patch.Point32, patch.Point31,
				patch.Vertex30, patch.Point20, patch.Point10);
		}
		else
		{
			Add(
				patch.SharedEdge,
				patch.Point13, patch.Point23,
				patch.Vertex33, patch.Point32, patch.Point31,
				patch.Vertex30, patch.Point20, patch.Point10);
		}
	}

	/// <summary>
	/// Makes values suitable for packing into a shading bit stream.
	/// </summary>
	/// <param name="resolveSerializationSettings">Determines whether the shading settings will be set from default settings based on current values.</param>
	/// <returns>The current <see cref="PdfCoonsPatchMeshShading"/> instance.</returns>
	public PdfCoonsPatchMeshShading Pack(bool resolveSerializationSettings = true)
	{
		// Values are packed into the stream here. The true argument is passed through to SaveData
		// unchanged.
		SaveData(resolveSerializationSettings, true);
		return this;
	}

	private protected override ValueList<double> ReadValues(Stream stream)
	{
		var values = new ValueList<double>();

		var sizeFlag = BitsPerFlag;
		var sizeCoord = BitsPerCoordinate;
		var sizeComp = BitsPerComponent;
		var colorantCount = GetComponentCount();

		// This is the bit size of a shared patch. For example, with an 8-bit flag, 16-bit
		// coordinates, 8-bit components and 3 colorants: 8 + 256 + 48 = 312 bits.
		var buffer = sizeFlag + 2 * 8 * sizeCoord + 2 * colorantCount * sizeComp;

		// index is the byte size of a shared patch. index0 adds the four leading points and two
		// leading colors of a full patch; in the example above that is 312 + 128 + 48 = 488 bits.
		int index = GetByteCount(buffer), index0 = GetByteCount(buffer + 2 * 4 * sizeCoord + 2 * colorantCount * sizeComp);
		// After the first index bytes have shown the flag, this is how many more bytes a full
		// patch needs.
		var remaining0 = index0 - index;

		var endIndex = 1 + 2 * 8 + 2 * colorantCount;
		var endIndex0 = 2 * 4 + endIndex + 2 * colorantCount;

		var func = CreateMappings(Decode, GetMaxValue(sizeCoord), GetMaxValue(sizeComp));

		// Each pass first reads only a shared-patch-sized chunk, because the flag at its start
		// decides whether more bytes follow. The loop stops when a chunk is short, so a trailing
		// partial patch is dropped.
		for (var patches = PdfMeshShading.MeshByteCodec.Create(index0, sizeCoord, sizeComp, sizeFlag); patches.FillBuffer(stream, index) == index; )
		{
			var edgeFlag = patches.ReadSharedEdge(sizeFlag);
			var isInitialVertex = edgeFlag == PdfMeshSharedEdge.None;

			values.EnsureCapacity(isInitialVertex ? endIndex0 : endIndex);

			// A full patch that is cut off at the end of the stream ends reading before its flag
			// is added to values.
			if (isInitialVertex && patches.FillBufferAt(stream, remaining0, index) != remaining0)
				break;

			values.Add((int)edgeFlag);

			if (isInitialVertex)
			{
				// The four extra points are read before the eight common ones. This reproduces the
				// order used in Add, so the enumerator's fixed offsets stay valid.
				patches.ReadCoordinates(values, func, sizeCoord);
				patches.ReadCoordinates(values, func, sizeCoord);
				patches.ReadCoordinates(values, func, sizeCoord);
				patches.ReadCoordinates(values, func, sizeCoord);
			}

			patches.ReadCoordinates(values, func, sizeCoord);
			patches.ReadCoordinates(values, func, sizeCoord);
			patches.ReadCoordinates(values, func, sizeCoord);
			patches.ReadCoordinates(values, func, sizeCoord);
			patches.ReadCoordinates(values, func, sizeCoord);
			patches.ReadCoordinates(values, func, sizeCoord);
			patches.ReadCoordinates(values, func, sizeCoord);
			patches.ReadCoordinates(values, func, sizeCoord);

			if (isInitialVertex)
			{
				// The extra colors 00 and 03 come before 33 and 30, which again matches the value
				// layout.
				patches.ReadComponents(values, colorantCount, func, sizeComp);
				patches.ReadComponents(values, colorantCount, func, sizeComp);
			}

			patches.ReadComponents(values, colorantCount, func, sizeComp);
			patches.ReadComponents(values, colorantCount, func, sizeComp);
		}

		return values;
	}

	private protected override void WriteValues(Stream stream)
	{
		var sizeFlag = BitsPerFlag;
		var sizeCoord = BitsPerCoordinate;
		var sizeComp = BitsPerComponent;
		var colorantCount = GetComponentCount();

		var buffer = sizeFlag + 2 * 8 * sizeCoord + 2 * colorantCount * sizeComp;

		int index = GetByteCount(buffer), index0 = GetByteCount(buffer + 2 * 4 * sizeCoord + 2 * colorantCount * sizeComp);

		var denomX = GetMaxValue(sizeCoord);
		var denomC = GetMaxValue(sizeComp);

		// The reversed mappings turn decoded values back into integers in the range 0 to denomX or
		// denomC. This is the inverse of what ReadValues applies.
		var func = CreateReversedMappings(Decode, denomX, denomC);
		var patches = PdfMeshShading.MeshByteCodec.Create(index0, sizeCoord, sizeComp, sizeFlag);

		foreach (var patch in this)
		{
			var edgeFlag = patch.SharedEdge;
			patches.WriteSharedEdge(edgeFlag, sizeFlag);

			var isInitialVertex = edgeFlag == PdfMeshSharedEdge.None;

			if (isInitialVertex)
			{
				patches.WriteCoordinates(this, patch.Point00Index, func, denomX, sizeCoord);
				patches.WriteCoordinates(this, patch.Point01Index, func, denomX, sizeCoord);
				patches.WriteCoordinates(this, patch.Point02Index, func, denomX, sizeCoord);
				patches.WriteCoordinates(this, patch.Point03Index, func, denomX, sizeCoord);
			}

			patches.WriteCoordinates(this, patch.GetPoint13Offset(), func, denomX, sizeCoord);
			patches.WriteCoordinates(this, patch.GetPoint23Offset(), func, denomX, sizeCoord);
			patches.WriteCoordinates(this, patch.GetVertex33Offset(), func, denomX, sizeCoord);
			patches.WriteCoordinates(this, patch.GetPoint32Offset(), func, denomX, sizeCoord);
			patches.WriteCoordinates(this, patch.GetPoint31Offset(), func, denomX, sizeCoord);
			patches.WriteCoordinates(this, patch.GetVertex30Offset(), func, denomX, sizeCoord);
			patches.WriteCoordinates(this, patch.GetPoint20Offset(), func, denomX, sizeCoord);
			patches.WriteCoordinates(this, patch.GetPoint10Offset(), func, denomX, sizeCoord);

			if (isInitialVertex)
			{
				patches.WriteComponents(this, patch.Color00Index, colorantCount, func, denomC, sizeComp);
				patches.WriteComponents(this, patch.Color03Index, colorantCount, func, denomC, sizeComp);
			}

			patches.WriteComponents(this, patch.GetColor33Offset(), colorantCount, func, denomC, sizeComp);
			patches.WriteComponents(this, patch.GetColor30Offset(), colorantCount, func, denomC, sizeComp);

			// Only the bytes for this patch's form are flushed: index0 for a full patch and index
			// for a shared one, which matches the sizes ReadValues expects.
			patches.FlushBuffer(stream, isInitialVertex ? index0 : index);
		}
	}

	/// <summary>
	/// Returns an enumerator that iterates through the <see cref="IEnumerator{T}"/>.
	/// </summary>
	/// <returns>An enumerator that can be used to iterate through the <see cref="IEnumerator{T}"/>.</returns>
	public Enumerator GetEnumerator() => new Enumerator(this);

	/// <summary>
	/// Enumerating an empty shading throws in the Enumerator constructor, which also affects the
	/// writer and both coordinate and component enumerations.
	/// </summary>
	private protected override IEnumerator EnumerateElements() => GetEnumerator();

	private protected override IEnumerator<Slice2<double>> EnumerateCoordinates()
	{
		foreach (var patch in this)
		{
			if (patch.SharedEdge == PdfMeshSharedEdge.None)
			{
				yield return GetValueSegment(patch.Point00Index, 2);
				yield return GetValueSegment(patch.Point01Index, 2);
				yield return GetValueSegment(patch.Point02Index, 2);
				yield return GetValueSegment(patch.Point03Index, 2);
			}

			yield return GetValueSegment(patch.GetPoint13Offset(), 2);
			yield return GetValueSegment(patch.GetPoint23Offset(), 2);
			yield return GetValueSegment(patch.GetVertex33Offset(), 2);
			yield return GetValueSegment(patch.GetPoint32Offset(), 2);
			yield return GetValueSegment(patch.GetPoint31Offset(), 2);
			yield return GetValueSegment(patch.GetVertex30Offset(), 2);
			yield return GetValueSegment(patch.GetPoint20Offset(), 2);
			yield return GetValueSegment(patch.GetPoint10Offset(), 2);
		}
	}

	private protected override IEnumerator<Slice2<double>> EnumerateComponents()
	{
		var colorantCount = GetComponentCount();

		foreach (var patch in this)
		{
			if (patch.SharedEdge == PdfMeshSharedEdge.None)
			{
				yield return GetValueSegment(patch.Color00Index, colorantCount);
				yield return GetValueSegment(patch.Color03Index, colorantCount);
			}

			yield return GetValueSegment(patch.GetColor33Offset(), colorantCount);
			yield return GetValueSegment(patch.GetColor30Offset(), colorantCount);
		}
	}

	private protected override CurveIntersector CreatePatchSequence() => CreateMeshData<PdfMeshPatch>(this, PdfMeshPatch.CreateDefaultParameters(true));

	IEnumerator<PdfMeshPatch> IEnumerable<PdfMeshPatch>.GetEnumerator() => GetEnumerator();

	/// <summary>
	/// Enumerates the elements of a <see cref="PdfCoonsPatchMeshShading"/>.
	/// </summary>
	public struct Enumerator : IEnumerator<PdfMeshPatch>
	{
		private readonly PdfCoonsPatchMeshShading shading;
		/// <summary>
		/// This is a snapshot of the value count. Any change to the values afterwards makes
		/// MoveNext and Reset throw.
		/// </summary>
		private readonly int length;
		private int index;
		private PdfMeshPatch current;

		internal Enumerator(PdfCoonsPatchMeshShading shading)
		{
			this.shading = shading;
			this.shading.EnsureValuesLoaded();

			length = this.shading.GetValueCount();

			// An empty shading throws here instead of producing an empty enumeration.
			if (length <= 0)
				throw new InvalidOperationException("Shading has no vertices.");

			index = 0;
			current = default;
		}

		/// <summary>
		/// Gets the currently enumerated patch.
		/// </summary>
		public PdfMeshPatch Current => current;

		/// <summary>
		/// Advances the enumerator to the next patch of the <see cref="PdfCoonsPatchMeshShading"/>.
		/// </summary>
		/// <returns><c>true</c> if the enumerator was successfully advanced to the next patch; <c>false</c> if the enumerator has passed the end of the array.</returns>
		public bool MoveNext()
		{
			if (length != shading.GetValueCount())
				throw new InvalidOperationException();

			if (index < length)
			{
				var colorantCount = shading.GetComponentCount();
				// The value at index is a patch's flag. Every branch below advances index past the
				// whole patch, so the next call lands on the next flag.
				var edgeFlag = shading.GetSharedEdge(index);

				switch (edgeFlag)
				{
					case PdfMeshSharedEdge.None:
						// Arguments are the flag index, point00, point01, point02 and point03
						// indices, then the color00 and color03 indices. The remaining offsets are
						// derived from these inside PdfMeshPatch.
						current = new PdfMeshPatch(shading, index, index + 1, index + 3, index + 5, index + 7, index + 25, index + 25 + colorantCount);
						// For example, with 3 colorants a full patch spans 25 + 12 = 37 values.
						index += 25 + 4 * colorantCount;

						return true;

					case PdfMeshSharedEdge.Edge1:
						// A shared edge at the start has no previous patch to borrow from. current
						// holds that previous patch here, since it has not yet been replaced.
						if (index == 0)
							throw new InvalidOperationException();

						current = new PdfMeshPatch(shading, index, current.Point03Index, current.GetPoint13Offset(), current.GetPoint23Offset(), current.GetVertex33Offset(), current.Color03Index, current.GetColor33Offset());
						// A shared patch spans 1 flag + 16 coordinates + 2 colors, for example 17
						// + 6 = 23 values with 3 colorants.
						index += 17 + 2 * colorantCount;

						return true;

					case PdfMeshSharedEdge.Edge2:
						if (index == 0)
							throw new InvalidOperationException();

						current = new PdfMeshPatch(shading, index, current.GetVertex33Offset(), current.GetPoint32Offset(), current.GetPoint31Offset(), current.GetVertex30Offset(), current.GetColor33Offset(), current.GetColor30Offset());
						index += 17 + 2 * colorantCount;

						return true;

					case PdfMeshSharedEdge.Edge3:
						if (index == 0)
							throw new InvalidOperationException();

						// Edge3 closes back onto the previous patch's vertex00 and color00, which
						// may themselves be borrowed if that patch was shared.
						current = new PdfMeshPatch(shading, index, current.GetVertex30Offset(), current.GetPoint20Offset(), current.GetPoint10Offset(), current.Point00Index, current.GetColor30Offset(), current.Color00Index);
						index += 17 + 2 * colorantCount;

						return true;

					default:
						// Any other flag value means the stored values cannot be laid out as
						// patches.
						throw new InvalidOperationException(ContentFormatter.FormatSingle2(edgeFlag));
				}
			}

			current = default;
			return false;
		}

		/// <summary>
		/// Releases the resources used by this <see cref="IEnumerator"/>.
		/// </summary>
		public void Dispose()
		{
		}

		object System.Collections.IEnumerator.Current => Current;

		void System.Collections.IEnumerator.Reset()
		{
			// Reset also refuses to restart over values that changed after the enumerator was
			// created.
			if (length != shading.GetValueCount())
				throw new InvalidOperationException();

			index = 0;
			current = default;
		}
	}
}
