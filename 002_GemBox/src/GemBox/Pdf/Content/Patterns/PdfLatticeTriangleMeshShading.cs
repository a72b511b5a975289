/*
 * Builds a lattice-form triangle mesh shading. Vertices are stored as one flat run of doubles: x,
 * y, then either one color parameter when a function is set or one value per colorant. The
 * enumerator walks pairs of neighbouring rows and splits each grid cell into two triangles.
 * ReadValues unpacks fixed-size bit-packed vertex records from a stream through decode mappings,
 * and WriteValues maps values back to integers and flushes one record per vertex. Enumeration and
 * writing both require the stored values to form at least two complete rows, and enumeration
 * throws if the value count changes while it runs.
 */
namespace GemBox.Pdf.Content.Patterns {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using GemBox.Pdf;
	using GemBox.Pdf.Content.Colors;
	using GemBox.Pdf.Functions;
	using GemBox.Pdf.Objects;

	public sealed class PdfLatticeTriangleMeshShading : PdfMeshShading, IEnumerable<PdfMeshTriangle> {
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfPropertyInfo VerticesPerRowEntry = new PdfPropertyInfo(nameof(VerticesPerRow), PdfObjectType.Number, 201, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, default(PdfEntryRequirement?));

		static PdfLatticeTriangleMeshShading() {
			PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfLatticeTriangleMeshShading>(dictionary =>
				new PdfLatticeTriangleMeshShading(dictionary)
			));
		}

		private PdfLatticeTriangleMeshShading(PdfDictionary dictionary) : base(dictionary) {}

		public PdfLatticeTriangleMeshShading(int verticesPerRow, IList<PdfFunction> function = null, PdfColorSpace colorSpace = null) : base(PdfShadingType.LatticeTriangleMesh, function, colorSpace, false) {
			// Values below 2 throw before the entry is stored.
			SetVerticesPerRow(verticesPerRow);
		}

		public PdfLatticeTriangleMeshShading(int verticesPerRow, int bitsPerCoordinate, int bitsPerComponent, PdfNumberRange decodeX, PdfNumberRange decodeY, IList<PdfFunction> function = null, PdfColorSpace colorSpace = null) : base(PdfShadingType.LatticeTriangleMesh, function, colorSpace, true) {
			SetVerticesPerRow(verticesPerRow);
			SetBitsPerCoordinate(bitsPerCoordinate);
			SetBitsPerComponent(bitsPerComponent);
			// The decode ranges combine the x and y ranges with ranges taken from the function or
			// the color space, so they must be built after both base settings are known.
			Decode = BuildDecodeRanges(decodeX, decodeY, Function, ColorSpace);
		}

		public override PdfShadingType ShadingType => PdfShadingType.LatticeTriangleMesh;

		public int VerticesPerRow {
			get {
				return ((PdfInteger)Dictionary.GetEntry(VerticesPerRowEntry)).Value;
			}
		}

		private void SetVerticesPerRow(int value) {
			var dictionary = Dictionary;
			var info = VerticesPerRowEntry;
			// Each row needs at least two vertices to form one cell column, so a value of 1 is
			// rejected here rather than later in the enumerator.
			if (value < 2)
				throw new ArgumentOutOfRangeException(nameof(VerticesPerRow), value, $"'{nameof(VerticesPerRow)}' must be greater or equal to 2.");
			dictionary.SetEntry(info, PdfInteger.Create(value));
		}

		public void Add(PdfMeshVertex vertex) {
			// Vertices must be added row by row, because the enumerator treats each run of
			// VerticesPerRow vertices as one row. With a function set, each vertex takes 3 values.
			if (HasFunction()) {
				if (vertex.IsColorParametric is false)
					throw new ArgumentException("Vertex color must be parametric.", nameof(vertex));

				var data = ReserveValues(3);

				data.Add(vertex.Point.X);
				data.Add(vertex.Point.Y);
				data.Add(vertex.ColorParameter);
			} else {
				if (vertex.IsColorParametric)
					throw new ArgumentException("Vertex color must matching with the shading color space.", nameof(vertex));

				var colorSpace = ColorSpace;
				if (vertex.Color.Space != colorSpace)
					throw new ArgumentException($"Vertex {nameof(vertex.Color)}.{nameof(vertex.Color.Space)} must match with the shading color space.", nameof(vertex));

				var colorantCount = colorSpace.ColorantCount;
				// Without a function, each vertex takes 2 plus the colorant count values; for a
				// three-colorant space that is 5 values per vertex.
				var data = ReserveValues(2 + colorantCount);

				data.Add(vertex.Point.X);
				data.Add(vertex.Point.Y);

				for (var i = 0; i < colorantCount; i++)
					data.Add(vertex.Color[i]);
			}
		}

		public PdfLatticeTriangleMeshShading Pack(bool resolveSerializationSettings = true) {
			// Returns the same instance so the call can be chained after construction.
			SaveData(resolveSerializationSettings, true);
			return this;
		}

		private protected override ValueList<double> ReadValues(Stream stream) {
			var data = new ValueList<double>();

			var bitsPerCoordinate = BitsPerCoordinate;
			var bitsPerComponent = BitsPerComponent;
			var componentCount = GetComponentCount();
			// The record size comes from the total bit count per vertex; for example, 16-bit
			// coordinates and three 8-bit components give 2*16+3*8 = 56 bits, or 7 bytes.
			var vertexSizeInBytes = GetByteCount(2 * bitsPerCoordinate + componentCount * bitsPerComponent);
			var vertexPartCount = 2 + componentCount;
			var decode = CreateMappings(Decode, GetMaxValue(bitsPerCoordinate), GetMaxValue(bitsPerComponent));
			var codec = MeshByteCodec.Create(vertexSizeInBytes, bitsPerCoordinate, bitsPerComponent, 8);
			// The loop ends once FillBuffer returns anything other than a full record, so a
			// trailing partial record adds no values.
			while (codec.FillBuffer(stream, vertexSizeInBytes) == vertexSizeInBytes) {
				data.Reserve(vertexPartCount);
				codec.ReadCoordinates(data, decode, bitsPerCoordinate);
				codec.ReadComponents(data, componentCount, decode, bitsPerComponent);
			}

			return data;
		}

		private protected override void WriteValues(Stream stream) {
			var bitsPerCoordinate = BitsPerCoordinate;
			var bitsPerComponent = BitsPerComponent;
			var componentCount = GetComponentCount();
			var vertexSizeInBytes = GetByteCount(2 * bitsPerCoordinate + componentCount * bitsPerComponent);
			var maxCoordinateValue = GetMaxValue(bitsPerCoordinate);
			var maxComponentValue = GetMaxValue(bitsPerComponent);
			// Reversed mappings turn decoded doubles back into integer ranges limited by the
			// maximum value for each bit width.
			var decode = CreateReversedMappings(Decode, maxCoordinateValue, maxComponentValue);

			var codec = MeshByteCodec.Create(vertexSizeInBytes, bitsPerCoordinate, bitsPerComponent, 8);
			// Creating the enumerator checks the lattice shape, so writing throws if the last row
			// is incomplete.
			using (var enumerator = GetEnumerator()) {
				// The loop steps by one vertex; coordinates start at offset i and components at i
				// + 2.
				for (var i = 0; i < enumerator.valueCount; i += enumerator.vertexStride) {
					codec.WriteCoordinates(this, i, decode, maxCoordinateValue, bitsPerCoordinate);
					codec.WriteComponents(this, i + 2, componentCount, decode, maxComponentValue, bitsPerComponent);
					codec.FlushBuffer(stream, vertexSizeInBytes);
				}
			}
		}

		public Enumerator GetEnumerator() {
			return new Enumerator(this);
		}

		private protected override IEnumerator EnumerateElements() {
			return GetEnumerator();
		}

		private protected override IEnumerator<Slice2<double>> EnumerateCoordinates() {
			using (var enumerator = GetEnumerator()) {
				// Each segment is the x and y pair at the start of one vertex.
				for (var i = 0; i < enumerator.valueCount; i += enumerator.vertexStride)
					yield return GetValueSegment(i, 2);
			}
		}

		private protected override IEnumerator<Slice2<double>> EnumerateComponents() {
			using (var enumerator = GetEnumerator()) {
				var size = GetComponentCount();
				for (var i = 0; i < enumerator.valueCount; i += enumerator.vertexStride)
					yield return GetValueSegment(i + 2, size);
			}
		}

		private protected override CurveIntersector GetTriangles() {
			return CreateMeshData<PdfMeshTriangle>(this, null);
		}

		IEnumerator<PdfMeshTriangle> IEnumerable<PdfMeshTriangle>.GetEnumerator() {
			return GetEnumerator();
		}

		public struct Enumerator : IEnumerator<PdfMeshTriangle> {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			readonly PdfLatticeTriangleMeshShading shading;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly int valueCount;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly int cellRowCount;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly int cellColumnCount;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly int vertexStride;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			int columnIndex;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			int rowIndex;
			/// <summary>
			/// upperVertex and lowerVertex are offsets into the value list, not vertex indices.
			/// They point at the current column in the upper and lower row.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			int upperVertex;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			int lowerVertex;
			/// <summary>
			/// True when the next triangle is the first of a new cell.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			bool atCellStart;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			PdfMeshTriangle current;

			internal Enumerator(PdfLatticeTriangleMeshShading shading) {
				columnIndex = 0;
				rowIndex = 0;
				upperVertex = 0;
				lowerVertex = 0;
				atCellStart = false;
				current = default;

				this.shading = shading;
				shading.EnsureValuesLoaded();
				valueCount = shading.GetValueCount();
				var verticesPerRow = shading.VerticesPerRow;
				if (verticesPerRow < 2)
					throw new InvalidOperationException("Vertices per row cannot be less than 2.");

				vertexStride = 2 + shading.GetComponentCount();
				var valuesPerRow = verticesPerRow * vertexStride;
				// Example: VerticesPerRow 3 with stride 5 gives 15 values per row. 45 values give
				// 3 rows, so 2 by 2 cells and 8 triangles.
				var rowCount = valueCount / valuesPerRow;
				if (rowCount < 2)
					throw new InvalidOperationException("Vertex row count cannot be less than 2.");

				// Integer division drops a partial row, so this check rejects any leftover values.
				if (valueCount != rowCount * valuesPerRow)
					throw new InvalidOperationException("Vertex count is not a multiple of vertex row size.");

				cellColumnCount = verticesPerRow - 1;
				cellRowCount = rowCount - 1;
				Initialize();
			}

			public PdfMeshTriangle Current => current;

			public bool MoveNext() {
				// Adding vertices during enumeration makes this throw.
				if (valueCount != shading.GetValueCount())
					throw new InvalidOperationException(StringTable.ResolveString(1898160153));

				if (rowIndex >= cellRowCount) {
					current = default;
					return false;
				}

				if (atCellStart) {
					atCellStart = false;
					// The first triangle of a cell is upper-left, lower-left and upper-right.
					current = new PdfMeshTriangle(shading, PdfMeshSharedEdge.None, upperVertex, lowerVertex, upperVertex + vertexStride);
				} else {
					atCellStart = true;
					// The second triangle is lower-left, upper-right and lower-right. It is marked
					// as sharing an edge with the previous triangle, and then both offsets move
					// one column right.
					current = new PdfMeshTriangle(shading, PdfMeshSharedEdge.Edge1, lowerVertex, upperVertex + vertexStride, lowerVertex + vertexStride);

					upperVertex += vertexStride;
					lowerVertex += vertexStride;

					// At the end of a row both offsets sit on the last vertex of their rows, and
					// one more stride moves them to the next row's first vertex. With 3 per row
					// and stride 5, upper 10 and lower 25 become 15 and 30, so the old lower row
					// becomes the new upper row.
					if (++columnIndex >= cellColumnCount) {
						upperVertex += vertexStride;
						lowerVertex += vertexStride;

						columnIndex = 0;
						rowIndex++;
					}
				}

				return true;
			}

			public void Dispose() { }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			object IEnumerator.Current => Current;

			private void Initialize() {
				if (valueCount != shading.GetValueCount())
					throw new InvalidOperationException(StringTable.ResolveString(1898160153));

				columnIndex = 0;
				rowIndex = 0;
				atCellStart = true;

				upperVertex = 0;
				// The lower row starts one full row of values after the upper row.
				lowerVertex = shading.VerticesPerRow * vertexStride;

				current = default;
			}
			/// <summary>
			/// Reset runs the same count check and start positions as construction.
			/// </summary>
			void IEnumerator.Reset() => Initialize();
		}
	}
}
