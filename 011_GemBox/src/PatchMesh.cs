/*
 * Implements a LatticeTriangleMesh shading whose samples form one flat list of vertex records.
 * Each record holds two coordinates followed by the vertex's remaining values and is stored row
 * after row. The vertices-per-row count is kept as a required dictionary entry and must be at
 * least 2. AppendPoints adds one record. ReadSamples and WriteSamples convert records to and from
 * fixed-length bit-packed blocks in a stream. PatchEnumerator splits each grid cell into two
 * triangles given as record offsets. The coordinate and domain enumerators step through the same
 * records with the enumerator's stride.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

internal sealed class PatchMesh : SampledFunction3, IEnumerable<ElementInfo2> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly VersionedName VerticesPerRowKey = new VersionedName(
        StringTable.bvwc(-1061100526),
        PdfObjectType.Number,
        201,
        PdfVersion.PDF_1_0,
        ReferenceFlags.Required,
        null
        );

    static PatchMesh() {
        // Gives ObjectSource.tnn a factory that wraps an existing dictionary through the private
        // constructor, which skips the vertices-per-row range check.
        ObjectSource.tnn(PdfObjectFactory.ForDictionary<PatchMesh>(dictionary => new PatchMesh(dictionary)));
    }

    private PatchMesh(PdfDictionary dictionary) : base(dictionary) {}

    /// <summary>
    /// Builds an unencoded mesh. SetVerticesPerRow throws for values below 2.
    /// </summary>
    public PatchMesh(int verticesPerRow, IList<Colorant>? colorants = null, ColorSpace? colorSpace = null) : base(ShadingType.LatticeTriangleMesh, colorants, colorSpace, false) {
        SetVerticesPerRow(verticesPerRow);
    }

    /// <summary>
    /// Builds an encoded mesh. bitsPerSample is the coordinate width and size is the width of each
    /// remaining value; both match how ReadSamples and WriteSamples pack blocks. The Encode array
    /// is derived from the two ranges, the sub-functions and the color space.
    /// </summary>
    public PatchMesh(int verticesPerRow, int bitsPerSample, int size, BlendMode3 rangeX, BlendMode3 rangeY, IList<Colorant>? colorants = null, ColorSpace? colorSpace = null) : base(ShadingType.LatticeTriangleMesh, colorants, colorSpace, true) {
        var space = GetColorSpace();

        SetVerticesPerRow(verticesPerRow);
        SetBitsPerSample(bitsPerSample);
        SetSize(size);
        SetEncode(BuildEncodeArray(rangeX, rangeY, SubFunctions, space));
    }

    public override ShadingType GetMeshKind() {
        return ShadingType.LatticeTriangleMesh;
    }

    public int GetOrder2() {
        // The cast throws InvalidCastException if the stored entry is not a PdfInteger.
        return ((PdfInteger)axjy.biky(VerticesPerRowKey)).bqgd();
    }

    private void SetVerticesPerRow(int value) {
        var dictionary = axjy;
        var key = VerticesPerRowKey;

        // A row needs at least two vertices to form a cell, and PatchEnumerator checks this again
        // for meshes loaded from a dictionary.
        if (value < 2) {
            throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061100526), value, RangeFormatter.bqks(2));
        }

        dictionary.bikz(key, PdfInteger.bqgf(value));
    }

    public void AppendPoints(Point3 point) {
        int index;

        // There are two record layouts. With a range, the record is x, y and a single baxh()
        // value, 3 doubles. Without one, it is x, y and one value per color component.
        if (HasRange()) {
            if (!point.baxe()) {
                throw new ArgumentException(StringTable.bvwc(-1061097492), StringTable.bvwc(-1061100417));
            }

            var buffer = ExtendSamples(3);
            var coordinates = point.baxc();

            buffer.bnta(coordinates.bslh());

            coordinates = point.baxc();
            buffer.bnta(coordinates.bsli());

            buffer.bnta(point.baxh());
        }
        else {
            if (point.baxe()) {
                throw new ArgumentException(StringTable.bvwc(-1061101438), StringTable.bvwc(-1061100430));
            }

            var colorSpace = GetColorSpace();

            // The check compares references, so a distinct but equivalent color space object is
            // rejected.
            if (!ReferenceEquals(point.baxf().mkj(), colorSpace)) {
                throw new ArgumentException(StringTable.bvwc(-1061101131), StringTable.bvwc(-1061100475));
            }

            var componentCount = colorSpace.GetComponentCount();
            // For example, a three-component color space gives records of 5 doubles.
            var buffer = ExtendSamples(2 + componentCount);
            var coordinates = point.baxc();

            buffer.bnta(coordinates.bslh());

            coordinates = point.baxc();
            buffer.bnta(coordinates.bsli());

            for (index = 0; index < componentCount; index++) {
                buffer.bnta(point.baxf()[index]);
            }
        }
    }

    public PatchMesh SetClosed(bool closed) {
        Save(closed, true);
        return this;
    }

    private protected override ByteBuffer4<double> ReadSamples(Stream stream) {
        var samples = new ByteBuffer4<double>();
        var bitsPerSample = GetBitsPerSample();
        var size = GetSize();
        var outputCount = GetOutputCount();
        // Each block holds two coordinates of bitsPerSample bits and outputCount values of size
        // bits. For example, 16-bit coordinates with three 8-bit values take 2*16+3*8 = 56 bits,
        // which is 7 bytes, and the record stride is 5.
        var blockLength = ByteCount(2 * bitsPerSample + outputCount * size);
        var stride = 2 + outputCount;
        var nodes = CreateSampleNodesStart(afde(), MaxSampleValue(bitsPerSample), MaxSampleValue(size));
        var buffer = SampleBuffer.Create(blockLength, bitsPerSample, size, 8);

        // Reading stops at the first short read, so a trailing partial block is dropped.
        while (buffer.ReadBlock(stream, blockLength) == blockLength) {
            samples.bnsz(stride);

            buffer.ReadEncodedPair(samples, nodes, bitsPerSample);
            buffer.ReadExtraSamples(samples, outputCount, nodes, size);
        }
        return samples;
    }

    private protected override void WriteSamples(Stream stream) {
        var bitsPerSample = GetBitsPerSample();
        var size = GetSize();
        var outputCount = GetOutputCount();
        var blockLength = ByteCount(2 * bitsPerSample + outputCount * size);
        var maxCoordinate = MaxSampleValue(bitsPerSample);
        var maxComponent = MaxSampleValue(size);
        var nodes = CreateSampleNodesEnd(afde(), maxCoordinate, maxComponent);
        var buffer = SampleBuffer.Create(blockLength, bitsPerSample, size, 8);

        // Creating the enumerator checks the grid shape first, so a mesh with an incomplete row
        // throws InvalidOperationException before any block is written.
        using (var enumerator = CreatePatchEnumerator()) {
            for (var index = 0; index < enumerator.count; index += enumerator.step) {
                buffer.WritePair(this, index, nodes, maxCoordinate, bitsPerSample);
                // The record's values start right after its two coordinates, at index + 2.
                buffer.WriteExtraSamples(this, index + 2, outputCount, nodes, maxComponent, size);
                buffer.WriteBlock(stream, blockLength);
            }
        }
    }

    public PatchEnumerator CreatePatchEnumerator() {
        return new PatchEnumerator(this);
    }

    private protected override IEnumerator GetEnumeratorCore() {
        return CreatePatchEnumerator();
    }

    private protected override IEnumerator<CharBuffer<double>> __n960b716a711ee932693bafe1() {
        using (var enumerator = CreatePatchEnumerator()) {
            for (var index = 0; index < enumerator.count; index += enumerator.step) {
                // Yields the coordinate pair at the start of each record.
                yield return GetSampleSpan(index, 2);
            }
        }
    }

    private protected override IEnumerator<CharBuffer<double>> EnumerateDomains() {
        using (var enumerator = CreatePatchEnumerator()) {
            var outputCount = GetOutputCount();

            for (var index = 0; index < enumerator.count; index += enumerator.step) {
                // Yields the values that follow each record's two coordinates.
                yield return GetSampleSpan(index + 2, outputCount);
            }
        }
    }

    private protected override Brush5 BuildAppearance() {
        return ToMeshStream<ElementInfo2>(this, null);
    }

    IEnumerator<ElementInfo2> IEnumerable<ElementInfo2>.GetEnumerator() {
        return CreatePatchEnumerator();
    }

    /// <summary>
    /// Produces two triangles per grid cell as ElementInfo2 values holding three record offsets.
    /// For example, 3 vertices per row with one value per vertex gives step 3 and rowLength 9. With
    /// 18 samples that is 2 rows, so rows=1 and columns=2. The triangles are (0,9,3), (9,3,12),
    /// (3,12,6) and (12,6,15).
    /// </summary>
    public struct PatchEnumerator : IEnumerator<ElementInfo2> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PatchMesh mesh;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int count;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int rows;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int columns;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int step;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int column;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int row;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int currentRowIndex;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int nextRowIndex;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool firstHalf;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ElementInfo2 current;

        internal PatchEnumerator(PatchMesh owner) {
            column = 0;
            row = 0;
            currentRowIndex = 0;
            nextRowIndex = 0;
            firstHalf = default;
            current = default;
            mesh = owner;

            owner.EnsureLoaded();

            // The count is captured here, and MoveNext and Reset compare against it to detect
            // records added after the enumerator was created.
            count = owner.GetSampleCount();

            var verticesPerRow = owner.GetOrder2();

            if (verticesPerRow < 2) {
                throw new InvalidOperationException(StringTable.bvwc(-1061100644));
            }

            // step is the record length: two coordinates plus one double per output.
            step = 2 + owner.GetOutputCount();

            var rowLength = verticesPerRow * step;
            var rowCount = count / rowLength;

            if (rowCount < 2) {
                throw new InvalidOperationException(StringTable.bvwc(-1061100755));
            }

            // Rejects a trailing partial row. For example, 20 samples with rowLength 9 gives
            // rowCount 2, but 20 != 18, so it throws.
            if (count != rowCount * rowLength) {
                throw new InvalidOperationException(StringTable.bvwc(-1061100674));
            }

            // These count cells, which is one less than the number of vertices in each direction.
            columns = verticesPerRow - 1;
            rows = rowCount - 1;

            ResetCore();
        }

        #region IEnumerator

        public ElementInfo2 Current => current;

        public bool MoveNext() {
            if (count != mesh.GetSampleCount()) {
                throw new InvalidOperationException(StringTable.bvwc(-1061097766));
            }

            if (row >= rows) {
                current = default;

                return false;
            }

            // When firstHalf is true, this call yields the cell's first triangle: the current
            // vertex, the one below it and the one to its right. The cursor is not moved, so the
            // second triangle shares the same corners.
            if (firstHalf) {
                firstHalf = false;

                current = new ElementInfo2(mesh, EdgeFlag.None, currentRowIndex, nextRowIndex, currentRowIndex + step);
            }
            else {
                firstHalf = true;

                // Second triangle of the cell, flagged Edge1. After it, both row cursors move one
                // vertex right.
                current = new ElementInfo2(mesh, EdgeFlag.Edge1, nextRowIndex, currentRowIndex + step, nextRowIndex + step);

                currentRowIndex += step;
                nextRowIndex += step;

                column++;

                if (column >= columns) {
                    // The last vertex of a row starts no cell, so it is skipped. This moves both
                    // cursors to the start of the next row; in the example, 6 becomes 9.
                    currentRowIndex += step;
                    nextRowIndex += step;

                    column = 0;

                    row++;
                }
            }
            return true;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        object IEnumerator.Current => Current;

        private void ResetCore() {
            if (count != mesh.GetSampleCount()) {
                throw new InvalidOperationException(StringTable.bvwc(-1061097766));
            }

            column = 0;
            row = 0;

            firstHalf = true;

            currentRowIndex = 0;
            // The row below starts one full row of records later, at verticesPerRow * step.
            nextRowIndex = mesh.GetOrder2() * step;

            current = default;
        }

        void IEnumerator.Reset() {
            ResetCore();
        }

        /// <summary>
        /// Nothing is held, so the using blocks that wrap this enumerator release nothing.
        /// </summary>
        public void Dispose() {}

        #endregion IEnumerator
    }
}
