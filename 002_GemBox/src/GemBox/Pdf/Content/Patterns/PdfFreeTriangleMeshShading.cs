/*
 * Stores a free-form triangle mesh shading as a flat list of numbers and converts it to and from
 * the packed bit stream of the shading's data. Each stored vertex is a record of a flag, x, y and
 * its colour values: one parameter when the shading has a function, otherwise one value per
 * colorant. A record whose flag is None starts a triangle of three vertices. An Edge1 or Edge2
 * record adds one vertex and reuses two vertices of the previous triangle. The Add methods append
 * records, the Enumerator walks them back into triangles, and ReadValues and WriteValues convert
 * between the records and the packed bytes.
 */
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Functions;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content.Patterns;

public sealed class PdfFreeTriangleMeshShading : PdfMeshShading, IEnumerable<PdfMeshTriangle>
{
	static PdfFreeTriangleMeshShading()
	{
		PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfFreeTriangleMeshShading>(dictionary => new PdfFreeTriangleMeshShading(dictionary)));
	}

	private PdfFreeTriangleMeshShading(PdfDictionary dictionary)
		: base(dictionary)
	{
	}

	public PdfFreeTriangleMeshShading(IList<PdfFunction>? function = null, PdfColorSpace? colorSpace = null)
		: base(PdfShadingType.FreeTriangleMesh, function, colorSpace, false)
	{
	}

	/// <summary>
	/// BitsPerFlag is set before Decode because the base constructor has already set Function and
	/// ColorSpace, which BuildDecodeRanges needs to size the colour part of the decode array.
	/// </summary>
	public PdfFreeTriangleMeshShading(int bitsPerCoordinate, int bitsPerComponent, int bitsPerFlag, PdfNumberRange decodeX, PdfNumberRange decodeY, IList<PdfFunction>? function = null, PdfColorSpace? colorSpace = null)
		: base(PdfShadingType.FreeTriangleMesh, function, colorSpace, true)
	{
		SetBitsPerCoordinate(bitsPerCoordinate);
		SetBitsPerComponent(bitsPerComponent);
		ApplyBitsPerFlag(bitsPerFlag);
		Decode = PdfMeshShading.BuildDecodeRanges(decodeX, decodeY, Function, ColorSpace);
	}

	public override PdfShadingType ShadingType => PdfShadingType.FreeTriangleMesh;

	public int BitsPerFlag
	{
		get
		{
			return GetBitsPerFlag();
		}
	}

	private void ApplyBitsPerFlag(int value)
	{
		SetBitsPerFlag(value);
	}

	/// <summary>
	/// Appends a new triangle as three full vertex records. A shading with a function needs every
	/// vertex to hold a colour parameter. A shading without one needs every vertex to hold a colour
	/// in this shading's colour space. A mismatch throws before anything is reserved, so a rejected
	/// call leaves the stored values unchanged.
	/// </summary>
	public void Add(PdfMeshVertex vertex0, PdfMeshVertex vertex1, PdfMeshVertex vertex2)
	{
		if (HasFunction())
		{
			if (!vertex0.IsColorParametric)
			{
				throw new ArgumentException(ResourceStrings.ResolveString(1898160339), ResourceStrings.ResolveString(1898161171));
			}
			if (!vertex1.IsColorParametric)
			{
				throw new ArgumentException(ResourceStrings.ResolveString(1898160339), ResourceStrings.ResolveString(1898161158));
			}
			if (!vertex2.IsColorParametric)
			{
				throw new ArgumentException(ResourceStrings.ResolveString(1898160339), ResourceStrings.ResolveString(1898161209));
			}
			// Parametric layout is 4 values per vertex: flag, x, y and parameter, so 12 in total.
			ValueList<double> data = ReserveValues(12);
			data.Add(0d);
			data.Add(vertex0.Point.X);
			data.Add(vertex0.Point.Y);
			data.Add(vertex0.ColorParameter);
			data.Add(0d);
			data.Add(vertex1.Point.X);
			data.Add(vertex1.Point.Y);
			data.Add(vertex1.ColorParameter);
			data.Add(0d);
			data.Add(vertex2.Point.X);
			data.Add(vertex2.Point.Y);
			data.Add(vertex2.ColorParameter);
			return;
		}
		if (vertex0.IsColorParametric)
		{
			throw new ArgumentException(ResourceStrings.ResolveString(1898160545), ResourceStrings.ResolveString(1898161196));
		}
		if (vertex1.IsColorParametric)
		{
			throw new ArgumentException(ResourceStrings.ResolveString(1898160545), ResourceStrings.ResolveString(1898161191));
		}
		if (vertex2.IsColorParametric)
		{
			throw new ArgumentException(ResourceStrings.ResolveString(1898160545), ResourceStrings.ResolveString(1898161242));
		}
		PdfColorSpace colorSpace = ColorSpace;
		if (vertex0.Color.Space != colorSpace)
		{
			throw new ArgumentException(ResourceStrings.ResolveString(1898161844), ResourceStrings.ResolveString(1898161229));
		}
		if (vertex1.Color.Space != colorSpace)
		{
			throw new ArgumentException(ResourceStrings.ResolveString(1898161844), ResourceStrings.ResolveString(1898161216));
		}
		if (vertex2.Color.Space != colorSpace)
		{
			throw new ArgumentException(ResourceStrings.ResolveString(1898161844), ResourceStrings.ResolveString(1898161275));
		}
		int colorantCount = colorSpace.ColorantCount;
		// Example: with a three-colorant space each vertex record is 3 + 3 = 6 values, so 9 + 3*3
		// = 18 are reserved.
		ValueList<double> data2 = ReserveValues(9 + 3 * colorantCount);
		data2.Add(0d);
		data2.Add(vertex0.Point.X);
		data2.Add(vertex0.Point.Y);
		for (int j = 0; j < colorantCount; j++)
		{
			data2.Add(vertex0.Color[j]);
		}
		data2.Add(0d);
		data2.Add(vertex1.Point.X);
		data2.Add(vertex1.Point.Y);
		for (int k = 0; k < colorantCount; k++)
		{
			data2.Add(vertex1.Color[k]);
		}
		data2.Add(0d);
		data2.Add(vertex2.Point.X);
		data2.Add(vertex2.Point.Y);
		for (int l = 0; l < colorantCount; l++)
		{
			data2.Add(vertex2.Color[l]);
		}
	}

	/// <summary>
	/// Appends one vertex that forms a triangle with an edge of the previous triangle. Only Edge1
	/// and Edge2 are accepted; a triangle with no shared edge needs the three-vertex Add.
	/// </summary>
	public void Add(PdfMeshSharedEdge edgeFlag, PdfMeshVertex vertex2)
	{
		if (edgeFlag < PdfMeshSharedEdge.Edge1 || edgeFlag > PdfMeshSharedEdge.Edge2)
		{
			throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898161262), edgeFlag, FormatHelpers.FormatPairValues(PdfMeshSharedEdge.Edge1, PdfMeshSharedEdge.Edge2));
		}
		bool isColorParametric = HasFunction();
		ValueList<double> pdfShadingData;
		int i;
		int colorantCount;
		if (isColorParametric)
		{
			if (!vertex2.IsColorParametric)
			{
				throw new ArgumentException(ResourceStrings.ResolveString(1898160339), ResourceStrings.ResolveString(1898161249));
			}
			colorantCount = 0;
			pdfShadingData = ReserveValues(4);
		}
		else
		{
			if (vertex2.IsColorParametric)
			{
				throw new ArgumentException(ResourceStrings.ResolveString(1898160545), ResourceStrings.ResolveString(1898161300));
			}
			PdfColorSpace colorSpace = ColorSpace;
			if (vertex2.Color.Space != ColorSpace)
			{
				throw new ArgumentException(ResourceStrings.ResolveString(1898161844), ResourceStrings.ResolveString(1898161295));
			}
			colorantCount = colorSpace.ColorantCount;
			pdfShadingData = ReserveValues(3 + colorantCount);
		}
		// With nothing stored there is no previous triangle to share an edge with, so a
		// shared-edge vertex cannot come first.
		if (pdfShadingData.Count == 0)
		{
			throw new InvalidOperationException(ResourceStrings.ResolveString(1898162038));
		}
		pdfShadingData.Add((int)edgeFlag);
		pdfShadingData.Add(vertex2.Point.X);
		pdfShadingData.Add(vertex2.Point.Y);
		if (isColorParametric)
		{
			pdfShadingData.Add(vertex2.ColorParameter);
		}
		else
		{
			for (i = 0; i < colorantCount; i++)
			{
				pdfShadingData.Add(vertex2.Color[i]);
			}
		}
	}

	/// <summary>
	/// Dispatches on the shared edge so a triangle read from an enumerator can be stored again in
	/// the same record form.
	/// </summary>
	internal void AddTriangle(PdfMeshTriangle triangle)
	{
		if (triangle.SharedEdge == PdfMeshSharedEdge.None)
		{
			Add(triangle.Vertex0, triangle.Vertex1, triangle.Vertex2);
		}
		else
		{
			Add(triangle.SharedEdge, triangle.Vertex2);
		}
	}

	/// <summary>
	/// Saves the values into the shading's data and returns this instance, so the call can be
	/// chained.
	/// </summary>
	public PdfFreeTriangleMeshShading Pack(bool resolveSerializationSettings = true)
	{
		SaveData(resolveSerializationSettings, true);
		return this;
	}

	/// <summary>
	/// Decodes the packed stream into vertex records. Each vertex takes bitsPerVertex bits; for
	/// example, an 8-bit flag, 16-bit coordinates and three 8-bit components give 8 + 32 + 24 = 64
	/// bits, an 8-byte vertex and a 24-byte triangle. A new triangle's three vertices are read from
	/// one buffer of triangleByteCount bytes. A continuation vertex uses a buffer of
	/// vertexByteCount bytes.
	/// </summary>
	private protected override ValueList<double> ReadValues(Stream data)
	{
		ValueList<double> result = new ValueList<double>();
		int bitsPerFlag = BitsPerFlag;
		int bitsPerCoordinate = BitsPerCoordinate;
		int bitsPerComponent = BitsPerComponent;
		int componentCount = GetComponentCount();
		int bitsPerVertex = bitsPerFlag + 2 * bitsPerCoordinate + componentCount * bitsPerComponent;
		int triangleByteCount = PdfMeshShading.GetByteCount(3 * bitsPerVertex);
		int vertexByteCount = PdfMeshShading.GetByteCount(bitsPerVertex);
		int remainingByteCount = triangleByteCount - vertexByteCount;
		int vertexValueCount = 3 + componentCount;
		int triangleValueCount = 3 * vertexValueCount;
		RangeMapping[] mappings = PdfMeshShading.CreateMappings(Decode, PdfMeshShading.GetMaxValue(bitsPerCoordinate), PdfMeshShading.GetMaxValue(bitsPerComponent));
		PdfMeshShading.MeshByteCodec codec = PdfMeshShading.MeshByteCodec.Create(triangleByteCount, bitsPerCoordinate, bitsPerComponent, bitsPerFlag);
		// One vertex's bytes are read first so that the flag can show whether two more vertices
		// follow. Reading stops when fewer bytes than one vertex remain, so a partial trailing
		// vertex is dropped.
		while (codec.FillBuffer(data, vertexByteCount) == vertexByteCount)
		{
			PdfMeshSharedEdge edgeFlag = codec.ReadSharedEdge(bitsPerFlag);
			bool isNewTriangle = edgeFlag == PdfMeshSharedEdge.None;
			// The rest of a new triangle is read after the first vertex's bytes already in the
			// buffer. If the stream ends before the rest arrives, decoding stops before its flag
			// is added.
			if (isNewTriangle && codec.FillBufferAt(data, remainingByteCount, vertexByteCount) != remainingByteCount)
			{
				break;
			}
			// Reserves exactly the values this step adds: one vertex record, or three for a new
			// triangle.
			result.Reserve(isNewTriangle ? triangleValueCount : vertexValueCount);
			result.Add((int)edgeFlag);
			if (isNewTriangle)
			{
				codec.ReadCoordinates(result, mappings, bitsPerCoordinate);
				codec.ReadComponents(result, componentCount, mappings, bitsPerComponent);
				edgeFlag = codec.ReadSharedEdge(bitsPerFlag);
				result.Add((int)edgeFlag);
				codec.ReadCoordinates(result, mappings, bitsPerCoordinate);
				codec.ReadComponents(result, componentCount, mappings, bitsPerComponent);
				edgeFlag = codec.ReadSharedEdge(bitsPerFlag);
				result.Add((int)edgeFlag);
			}
			codec.ReadCoordinates(result, mappings, bitsPerCoordinate);
			codec.ReadComponents(result, componentCount, mappings, bitsPerComponent);
		}
		return result;
	}

	/// <summary>
	/// Encodes the records back into packed bytes with the inverse decode mappings. It mirrors
	/// ReadValues: a new triangle writes three vertices into one buffer and flushes
	/// triangleByteCount bytes. A shared-edge vertex flushes only vertexByteCount bytes. The second
	/// and third flags of a new triangle are written as None, whatever was stored for them.
	/// </summary>
	private protected override void WriteValues(Stream stream)
	{
		int bitsPerFlag = BitsPerFlag;
		int bitsPerCoordinate = BitsPerCoordinate;
		int bitsPerComponent = BitsPerComponent;
		int componentCount = GetComponentCount();
		int bitsPerVertex = bitsPerFlag + 2 * bitsPerCoordinate + componentCount * bitsPerComponent;
		int triangleByteCount = PdfMeshShading.GetByteCount(3 * bitsPerVertex);
		int vertexByteCount = PdfMeshShading.GetByteCount(bitsPerVertex);
		uint coordinateMaxValue = PdfMeshShading.GetMaxValue(bitsPerCoordinate);
		uint componentMaxValue = PdfMeshShading.GetMaxValue(bitsPerComponent);
		RangeMapping[] mappings = PdfMeshShading.CreateReversedMappings(Decode, coordinateMaxValue, componentMaxValue);
		PdfMeshShading.MeshByteCodec codec = PdfMeshShading.MeshByteCodec.Create(triangleByteCount, bitsPerCoordinate, bitsPerComponent, bitsPerFlag);
		foreach (PdfMeshTriangle item in this)
		{
			PdfMeshSharedEdge sharedEdge = item.SharedEdge;
			codec.WriteSharedEdge(sharedEdge, bitsPerFlag);
			bool isNewTriangle = sharedEdge == PdfMeshSharedEdge.None;
			if (isNewTriangle)
			{
				codec.WriteCoordinates(this, item.vertex0Index, mappings, coordinateMaxValue, bitsPerCoordinate);
				// Colour values start two places after a vertex's x index, after its x and y.
				codec.WriteComponents(this, item.vertex0Index + 2, componentCount, mappings, componentMaxValue, bitsPerComponent);
				codec.WriteSharedEdge(PdfMeshSharedEdge.None, bitsPerFlag);
				codec.WriteCoordinates(this, item.vertex1Index, mappings, coordinateMaxValue, bitsPerCoordinate);
				codec.WriteComponents(this, item.vertex1Index + 2, componentCount, mappings, componentMaxValue, bitsPerComponent);
				codec.WriteSharedEdge(PdfMeshSharedEdge.None, bitsPerFlag);
			}
			codec.WriteCoordinates(this, item.vertex2Index, mappings, coordinateMaxValue, bitsPerCoordinate);
			codec.WriteComponents(this, item.vertex2Index + 2, componentCount, mappings, componentMaxValue, bitsPerComponent);
			codec.FlushBuffer(stream, isNewTriangle ? triangleByteCount : vertexByteCount);
		}
	}

	public Enumerator GetEnumerator()
	{
		return new Enumerator(this);
	}

	private protected override IEnumerator EnumerateElements()
	{
		return GetEnumerator();
	}

	/// <summary>
	/// Yields the x,y pair of each stored vertex once, in stream order. Vertices reused by
	/// shared-edge triangles are not repeated.
	/// </summary>
	private protected override IEnumerator<Slice2<double>> EnumerateCoordinates()
	{
		foreach (PdfMeshTriangle item in this)
		{
			if (item.SharedEdge == PdfMeshSharedEdge.None)
			{
				yield return GetValueSegment(item.vertex0Index, 2);
				yield return GetValueSegment(item.vertex1Index, 2);
			}
			yield return GetValueSegment(item.vertex2Index, 2);
		}
	}

	/// <summary>
	/// Yields each stored vertex's colour values in the same order as EnumerateCoordinates, so the
	/// two sequences pair up vertex by vertex.
	/// </summary>
	private protected override IEnumerator<Slice2<double>> EnumerateComponents()
	{
		int componentCount = GetComponentCount();
		foreach (PdfMeshTriangle item in this)
		{
			if (item.SharedEdge == PdfMeshSharedEdge.None)
			{
				yield return GetValueSegment(item.vertex0Index + 2, componentCount);
				yield return GetValueSegment(item.vertex1Index + 2, componentCount);
			}
			yield return GetValueSegment(item.vertex2Index + 2, componentCount);
		}
	}

	private protected override CurveIntersector CreateFilter()
	{
		return CreateMeshData<PdfMeshTriangle>(this, null);
	}

	System.Collections.Generic.IEnumerator<PdfMeshTriangle> IEnumerable<PdfMeshTriangle>.GetEnumerator()
	{
		return GetEnumerator();
	}

	/// <summary>
	/// Walks the flat records and builds each triangle from the indices of its three vertices' x
	/// values.
	/// </summary>
	public struct Enumerator : IEnumerator<PdfMeshTriangle>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfFreeTriangleMeshShading shading;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int valueCount;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int index;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfMeshTriangle current;

		internal Enumerator(PdfFreeTriangleMeshShading shading)
		{
			this.shading = shading;
			// Values are loaded before they are counted. A shading with no values throws here
			// instead of yielding an empty sequence.
			this.shading.EnsureValuesLoaded();
			valueCount = this.shading.GetValueCount();
			if (valueCount <= 0)
			{
				throw new InvalidOperationException(ResourceStrings.ResolveString(1898161144));
			}
			index = 0;
			current = default(PdfMeshTriangle);
		}

		public PdfMeshTriangle Current
		{
			get
			{
				return current;
			}
		}

		public bool MoveNext()
		{
			// A changed value count means records were added during enumeration, which would make
			// the stored indices stale, so enumeration throws.
			if (valueCount != shading.GetValueCount())
			{
				throw new InvalidOperationException(ResourceStrings.ResolveString(1898160153));
			}
			if (index < valueCount)
			{
				int componentCount = shading.GetComponentCount();
				PdfMeshSharedEdge sharedEdge = shading.GetSharedEdge(index);
				switch (sharedEdge)
				{
					case PdfMeshSharedEdge.None:
						// Example with three colour components: a record is 6 values, so the
						// vertex x indices are index+1, index+7 and index+13, and index moves on
						// by 18.
						current = new PdfMeshTriangle(shading, sharedEdge, index + 1, index + 4 + componentCount, index + 7 + 2 * componentCount);
						index += 9 + 3 * componentCount;
						return true;
					case PdfMeshSharedEdge.Edge1:
						if (index == 0)
						{
							throw new InvalidOperationException(ResourceStrings.ResolveString(1898160204));
						}
						// Edge1 keeps the previous triangle's second and third vertices; index 0
						// has no previous triangle, so it throws.
						current = new PdfMeshTriangle(shading, sharedEdge, current.vertex1Index, current.vertex2Index, index + 1);
						index += 3 + componentCount;
						return true;
					case PdfMeshSharedEdge.Edge2:
						if (index == 0)
						{
							throw new InvalidOperationException(ResourceStrings.ResolveString(1898160204));
						}
						// Edge2 keeps the previous triangle's first and third vertices.
						current = new PdfMeshTriangle(shading, sharedEdge, current.vertex0Index, current.vertex2Index, index + 1);
						index += 3 + componentCount;
						return true;
					default:
						throw new InvalidOperationException(ContentFormatter.FormatSingle2(sharedEdge));
				}
			}
			current = default(PdfMeshTriangle);
			return false;
		}

		public void Dispose()
		{
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		object IEnumerator.Current
		{
			get
			{
				return Current;
			}
		}

		void IEnumerator.Reset()
		{
			if (valueCount != shading.GetValueCount())
			{
				throw new InvalidOperationException(ResourceStrings.ResolveString(1898160153));
			}
			index = 0;
			current = default(PdfMeshTriangle);
		}
	}
}
