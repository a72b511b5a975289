/*
 * Stores a Coons patch mesh shading as one flat list of doubles and converts that list to and from
 * the packed bit stream of a shading stream. Each record starts with an edge flag. A full record
 * holds twelve coordinate pairs and four colors, or four single parameters when the mesh has a
 * range. A flagged record holds eight pairs and two colors, and takes its other four points and
 * two colors from the patch before it. PatchEnumerator walks the records in order, tracking the
 * previous patch to resolve those borrowed indices, and the writing and enumerating methods all
 * run on top of it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

internal sealed class CoonsPatchMesh : SampledFunction3, IEnumerable<Patch>
{
    /// <summary>
    /// Registers a factory so a parsed dictionary of this kind is built through the private
    /// dictionary constructor.
    /// </summary>
    static CoonsPatchMesh()
    {
        ObjectSource.Register(PdfObjectFactory.ForDictionary<CoonsPatchMesh>(dictionary => new CoonsPatchMesh(dictionary)));
    }

    private CoonsPatchMesh(PdfDictionary dictionary) : base(dictionary)
    {
    }

    /// <summary>
    /// Builds an empty mesh from optional functions and color space, leaving the bit widths and the
    /// Encode array unset, unlike the constructor below.
    /// </summary>
    public CoonsPatchMesh(IList<Colorant> functions = null, ColorSpace colorSpace = null) : base(ShadingType.CoonsPatchMesh, functions, colorSpace, false)
    {
    }

    /// <summary>
    /// Sets the widths used to pack each record, then builds the Encode array from the x and y
    /// ranges, the functions and the color space; ReadSamples and WriteSamples map raw integers to
    /// and from those ranges.
    /// </summary>
    public CoonsPatchMesh(int bitsPerCoordinate, int bitsPerComponent, int bitsPerFlag, BlendMode3 xRange, BlendMode3 yRange, IList<Colorant> functions = null, ColorSpace colorSpace = null) : base(ShadingType.CoonsPatchMesh, functions, colorSpace, true)
    {
        // Coordinate width is held in the base class's bits-per-sample slot, component width in
        // its size slot and flag width in its order slot; the read and write paths fetch them back
        // from the same slots.
        SetBitsPerSample(bitsPerCoordinate);
        SetSize(bitsPerComponent);
        SetBitsPerFlag(bitsPerFlag);

        SetEncode(BuildEncodeArray(xRange, yRange, SubFunctions, GetColorSpace()));
    }

    public override ShadingType ShadingType => ShadingType.CoonsPatchMesh;

    public int BitsPerFlag() => GetOrder();

    private void SetBitsPerFlag(int value) => SetOrder(value);

    /// <summary>
    /// Appends one full record: a zero flag, the twelve coordinate pairs in the order given
    /// (corner0, point1, point2, corner1 and so on around the patch), then the four corner values.
    /// Each corner supplies one parameter when the mesh has a range, or one value per color space
    /// component otherwise.
    /// </summary>
    public void AddPatchCorners(Point3 corner0, Point4 point1, Point4 point2, Point3 corner1, Point4 point4, Point4 point5, Point3 corner2, Point4 point7, Point4 point8, Point3 corner3, Point4 point10, Point4 point11)
    {
        // HasRange selects the parametric form, and every corner must match it, so a mix of
        // parametric and colored corners is rejected before anything is appended.
        bool parametric = HasRange();
        ByteBuffer4<double> values;
        int componentCount;

        if (parametric)
        {
            if (!corner0.IsParametric())
                throw new ArgumentException(StringTable.Get(-1061097492), StringTable.Get(-1061101394));

            if (!corner1.IsParametric())
                throw new ArgumentException(StringTable.Get(-1061097492), StringTable.Get(-1061101407));

            if (!corner2.IsParametric())
                throw new ArgumentException(StringTable.Get(-1061097492), StringTable.Get(-1061101388));

            if (!corner3.IsParametric())
                throw new ArgumentException(StringTable.Get(-1061097492), StringTable.Get(-1061101425));

            componentCount = 0;
            // 29 = 1 flag + 24 coordinates + 4 parameters.
            values = ExtendSamples(29);
        }
        else
        {
            if (corner0.IsParametric())
                throw new ArgumentException(StringTable.Get(-1061101438), StringTable.Get(-1061101503));

            if (corner1.IsParametric())
                throw new ArgumentException(StringTable.Get(-1061101438), StringTable.Get(-1061101484));

            if (corner2.IsParametric())
                throw new ArgumentException(StringTable.Get(-1061101438), StringTable.Get(-1061101137));

            if (corner3.IsParametric())
                throw new ArgumentException(StringTable.Get(-1061101438), StringTable.Get(-1061101150));

            ColorSpace colorSpace = GetColorSpace();

            // The comparison is by reference, so a color whose space is an equal but separate
            // instance is still rejected.
            if (!ReferenceEquals(corner0.GetColor().GetColorSpace(), colorSpace))
                throw new ArgumentException(StringTable.Get(-1061101131), StringTable.Get(-1061101106));

            if (!ReferenceEquals(corner1.GetColor().GetColorSpace(), colorSpace))
                throw new ArgumentException(StringTable.Get(-1061101131), StringTable.Get(-1061101119));

            if (!ReferenceEquals(corner2.GetColor().GetColorSpace(), colorSpace))
                throw new ArgumentException(StringTable.Get(-1061101131), StringTable.Get(-1061101100));

            if (!ReferenceEquals(corner3.GetColor().GetColorSpace(), colorSpace))
                throw new ArgumentException(StringTable.Get(-1061101131), StringTable.Get(-1061101265));

            componentCount = colorSpace.GetComponentCount();
            // Example: with 3 components, 25 + 4 × 3 = 37 values, which matches the full-record
            // stride that PatchEnumerator.MoveNext advances by.
            values = ExtendSamples(25 + 4 * componentCount);
        }

        // AddPatch routes patches flagged EdgeFlag.None here, so this zero is the stored flag of a
        // full record.
        values.Add(0d);

        values.Add(corner0.GetLocation().GetX());
        values.Add(corner0.GetLocation().GetY());
        values.Add(point1.GetX());
        values.Add(point1.GetY());
        values.Add(point2.GetX());
        values.Add(point2.GetY());

        values.Add(corner1.GetLocation().GetX());
        values.Add(corner1.GetLocation().GetY());
        values.Add(point4.GetX());
        values.Add(point4.GetY());
        values.Add(point5.GetX());
        values.Add(point5.GetY());

        values.Add(corner2.GetLocation().GetX());
        values.Add(corner2.GetLocation().GetY());
        values.Add(point7.GetX());
        values.Add(point7.GetY());
        values.Add(point8.GetX());
        values.Add(point8.GetY());

        values.Add(corner3.GetLocation().GetX());
        values.Add(corner3.GetLocation().GetY());
        values.Add(point10.GetX());
        values.Add(point10.GetY());
        values.Add(point11.GetX());
        values.Add(point11.GetY());

        // Parametric meshes store one parameter per corner and stop here; the color loops below
        // run only for colored meshes.
        if (parametric)
        {
            values.Add(corner0.GetParameter());
            values.Add(corner1.GetParameter());
            values.Add(corner2.GetParameter());
            values.Add(corner3.GetParameter());
            return;
        }

        // Colors are stored corner by corner, each as componentCount consecutive values, so the
        // enumerator can address each corner's color with one start index.
        for (int i = 0; i < componentCount; i++)
            values.Add(corner0.GetColor()[i]);

        for (int i = 0; i < componentCount; i++)
            values.Add(corner1.GetColor()[i]);

        for (int i = 0; i < componentCount; i++)
            values.Add(corner2.GetColor()[i]);

        for (int i = 0; i < componentCount; i++)
            values.Add(corner3.GetColor()[i]);
    }

    /// <summary>
    /// Appends a record that continues the previous patch along the edge chosen by flag. Only eight
    /// coordinate pairs and the values of two corners are stored; the enumerator supplies the other
    /// four points and two colors from the patch before it.
    /// </summary>
    public void AddFlaggedPatch(EdgeFlag flag, Point4 point4, Point4 point5, Point3 corner2, Point4 point7, Point4 point8, Point3 corner3, Point4 point10, Point4 point11)
    {
        // Only Edge1 through Edge3 are accepted here; full records go through AddPatchCorners.
        if (flag < EdgeFlag.Edge1 || flag > EdgeFlag.Edge3)
            throw new ArgumentOutOfRangeException(StringTable.Get(-1061101278), flag, RangeFormatter.Format(EdgeFlag.Edge1, EdgeFlag.Edge3));

        bool parametric = HasRange();
        ByteBuffer4<double> values;
        int componentCount;

        if (parametric)
        {
            if (!corner2.IsParametric())
                throw new ArgumentException(StringTable.Get(-1061097492), StringTable.Get(-1061101259));

            if (!corner3.IsParametric())
                throw new ArgumentException(StringTable.Get(-1061097492), StringTable.Get(-1061101304));

            componentCount = 0;
            // 19 = 1 flag + 16 coordinates + 2 parameters.
            values = ExtendSamples(19);
        }
        else
        {
            if (corner2.IsParametric())
                throw new ArgumentException(StringTable.Get(-1061101438), StringTable.Get(-1061101309));

            if (corner3.IsParametric())
                throw new ArgumentException(StringTable.Get(-1061101438), StringTable.Get(-1061101290));

            ColorSpace colorSpace = GetColorSpace();

            if (!ReferenceEquals(corner2.GetColor().GetColorSpace(), colorSpace))
                throw new ArgumentException(StringTable.Get(-1061101131), StringTable.Get(-1061101207));

            if (!ReferenceEquals(corner3.GetColor().GetColorSpace(), colorSpace))
                throw new ArgumentException(StringTable.Get(-1061101131), StringTable.Get(-1061101188));

            componentCount = colorSpace.GetComponentCount();
            // Example: with 3 components, 17 + 2 × 3 = 23 values, the flagged-record stride used
            // by MoveNext.
            values = ExtendSamples(17 + 2 * componentCount);
        }

        // An empty buffer means no earlier patch exists to share an edge with; the enumerator
        // likewise rejects a flagged record at position 0.
        if (values.Count == 0)
            throw new InvalidOperationException(StringTable.Get(-1061101193));

        // The flag's integer value is stored as a double and read back by GetEnumSample in the
        // enumerator.
        values.Add((int)flag);

        values.Add(point4.GetX());
        values.Add(point4.GetY());
        values.Add(point5.GetX());
        values.Add(point5.GetY());

        values.Add(corner2.GetLocation().GetX());
        values.Add(corner2.GetLocation().GetY());
        values.Add(point7.GetX());
        values.Add(point7.GetY());
        values.Add(point8.GetX());
        values.Add(point8.GetY());

        values.Add(corner3.GetLocation().GetX());
        values.Add(corner3.GetLocation().GetY());
        values.Add(point10.GetX());
        values.Add(point10.GetY());
        values.Add(point11.GetX());
        values.Add(point11.GetY());

        if (parametric)
        {
            values.Add(corner2.GetParameter());
            values.Add(corner3.GetParameter());
            return;
        }

        for (int i = 0; i < componentCount; i++)
            values.Add(corner2.GetColor()[i]);

        for (int i = 0; i < componentCount; i++)
            values.Add(corner3.GetColor()[i]);
    }

    /// <summary>
    /// Dispatches on the patch's flag, so a full patch is stored with all its corners and a flagged
    /// one only with the points and colors it does not borrow.
    /// </summary>
    internal void AddPatch(Patch patch)
    {
        if (patch.GetEdgeFlag() == EdgeFlag.None)
        {
            AddPatchCorners(patch.GetCorner0(), patch.GetPoint1(), patch.GetPoint2(), patch.GetCorner1(), patch.GetPoint4(), patch.GetPoint5(), patch.GetCorner2(), patch.GetPoint7(), patch.GetPoint8(), patch.GetCorner3(), patch.GetPoint10(), patch.GetPoint11());
            return;
        }

        AddFlaggedPatch(patch.GetEdgeFlag(), patch.GetPoint4(), patch.GetPoint5(), patch.GetCorner2(), patch.GetPoint7(), patch.GetPoint8(), patch.GetCorner3(), patch.GetPoint10(), patch.GetPoint11());
    }

    /// <summary>
    /// Stores the value and returns this mesh so that calls can be chained.
    /// </summary>
    public CoonsPatchMesh SetSmoothShading(bool value)
    {
        Save(value, true);
        return this;
    }

    /// <summary>
    /// Decodes the packed stream into the flat sample list. Each record is byte aligned: its
    /// flagged-length prefix is read first, and only a full record then reads its extra bytes.
    /// Values come out in the order the Add methods use, with a full record's four extra pairs and
    /// two extra colors placed before the parts every record has.
    /// </summary>
    private protected override ByteBuffer4<double> ReadSamples(Stream stream)
    {
        ByteBuffer4<double> samples = new ByteBuffer4<double>();

        int bitsPerFlag = BitsPerFlag();
        int bitsPerCoordinate = GetBitsPerSample();
        int bitsPerComponent = GetSize();
        int outputCount = GetOutputCount();

        // Example: flag 8 bits, coordinates 16 bits, components 8 bits and 3 outputs give
        // flaggedBits = 8 + 256 + 48 = 312, so flaggedLength is 39 bytes; a full record adds 128 +
        // 48 bits for 488 bits, so fullLength is 61 and extraLength is 22.
        int flaggedBits = bitsPerFlag + 16 * bitsPerCoordinate + 2 * outputCount * bitsPerComponent;
        int flaggedLength = ByteCount(flaggedBits);
        int fullLength = ByteCount(flaggedBits + 8 * bitsPerCoordinate + 2 * outputCount * bitsPerComponent);
        int extraLength = fullLength - flaggedLength;

        // With 3 outputs this gives 17 + 6 = 23 values for a flagged record and 8 + 23 + 6 = 37
        // for a full one, matching 25 + 4 × outputCount in the Add methods and MoveNext.
        int flaggedCount = 17 + 2 * outputCount;
        int fullCount = 8 + flaggedCount + 2 * outputCount;

        // Builds the mappings from raw integers, bounded by the per-width maxima, back to the
        // ranges in the Encode array.
        LinearMapping[] decode = CreateSampleNodesStart(GetEncode(), MaxSampleValue(bitsPerCoordinate), MaxSampleValue(bitsPerComponent));
        // The buffer is sized for the longest record, so a full record's extra bytes fit after its
        // prefix.
        SampleBuffer buffer = SampleBuffer.Create(fullLength, bitsPerCoordinate, bitsPerComponent, bitsPerFlag);

        // Reading stops at the first prefix that cannot be read whole, so trailing bytes shorter
        // than a flagged record are ignored.
        while (buffer.ReadBlock(stream, flaggedLength) == flaggedLength)
        {
            EdgeFlag flag = buffer.ReadSampleCode(bitsPerFlag);
            bool full = flag == EdgeFlag.None;

            // A truncated full record ends reading before its flag is added to the samples.
            if (full && buffer.ReadBlockAt(stream, extraLength, flaggedLength) != extraLength)
                break;

            // The whole record is reserved at once because its size is known from the flag.
            samples.Reserve(full ? fullCount : flaggedCount);
            samples.Add((int)flag);

            if (full)
            {
                buffer.ReadEncodedPair(samples, decode, bitsPerCoordinate);
                buffer.ReadEncodedPair(samples, decode, bitsPerCoordinate);
                buffer.ReadEncodedPair(samples, decode, bitsPerCoordinate);
                buffer.ReadEncodedPair(samples, decode, bitsPerCoordinate);
            }

            buffer.ReadEncodedPair(samples, decode, bitsPerCoordinate);
            buffer.ReadEncodedPair(samples, decode, bitsPerCoordinate);
            buffer.ReadEncodedPair(samples, decode, bitsPerCoordinate);
            buffer.ReadEncodedPair(samples, decode, bitsPerCoordinate);
            buffer.ReadEncodedPair(samples, decode, bitsPerCoordinate);
            buffer.ReadEncodedPair(samples, decode, bitsPerCoordinate);
            buffer.ReadEncodedPair(samples, decode, bitsPerCoordinate);
            buffer.ReadEncodedPair(samples, decode, bitsPerCoordinate);

            if (full)
            {
                // The colors of a full record's first two corners come before the two that every
                // record carries, mirroring the order of the coordinate pairs.
                buffer.ReadExtraSamples(samples, outputCount, decode, bitsPerComponent);
                buffer.ReadExtraSamples(samples, outputCount, decode, bitsPerComponent);
            }

            buffer.ReadExtraSamples(samples, outputCount, decode, bitsPerComponent);
            buffer.ReadExtraSamples(samples, outputCount, decode, bitsPerComponent);
        }

        return samples;
    }

    /// <summary>
    /// Packs every patch back into byte-aligned records, using the same widths and lengths as
    /// ReadSamples so the written records read back with the same boundaries. Values are fetched
    /// through the sample indices each Patch holds, and a flagged patch writes only its own eight
    /// pairs and two colors.
    /// </summary>
    private protected override void WriteSamples(Stream stream)
    {
        int bitsPerFlag = BitsPerFlag();
        int bitsPerCoordinate = GetBitsPerSample();
        int bitsPerComponent = GetSize();
        int outputCount = GetOutputCount();

        int flaggedBits = bitsPerFlag + 16 * bitsPerCoordinate + 2 * outputCount * bitsPerComponent;
        int flaggedLength = ByteCount(flaggedBits);
        int fullLength = ByteCount(flaggedBits + 8 * bitsPerCoordinate + 2 * outputCount * bitsPerComponent);

        uint maxCoordinate = MaxSampleValue(bitsPerCoordinate);
        uint maxComponent = MaxSampleValue(bitsPerComponent);

        // Inverse of the decoding mappings: it maps the Encode ranges back to raw integers up to
        // the per-width maxima.
        LinearMapping[] encode = CreateSampleNodesEnd(GetEncode(), maxCoordinate, maxComponent);
        SampleBuffer buffer = SampleBuffer.Create(fullLength, bitsPerCoordinate, bitsPerComponent, bitsPerFlag);

        // The enumerator throws on a mesh with no samples, so writing such a mesh fails instead of
        // producing an empty stream.
        using (PatchEnumerator patches = GetPatchEnumerator())
        {
            while (patches.MoveNext())
            {
                Patch patch = patches.Current;
                EdgeFlag flag = patch.GetEdgeFlag();

                // The flag goes first in each record, as ReadSamples expects.
                buffer.WriteSampleCode(flag, bitsPerFlag);
                bool full = flag == EdgeFlag.None;

                if (full)
                {
                    buffer.WritePair(this, patch.Point0Index, encode, maxCoordinate, bitsPerCoordinate);
                    buffer.WritePair(this, patch.Point1Index, encode, maxCoordinate, bitsPerCoordinate);
                    buffer.WritePair(this, patch.Point2Index, encode, maxCoordinate, bitsPerCoordinate);
                    buffer.WritePair(this, patch.Point3Index, encode, maxCoordinate, bitsPerCoordinate);
                }

                buffer.WritePair(this, patch.GetPoint4Index(), encode, maxCoordinate, bitsPerCoordinate);
                buffer.WritePair(this, patch.GetPoint5Index(), encode, maxCoordinate, bitsPerCoordinate);
                buffer.WritePair(this, patch.GetPoint6Index(), encode, maxCoordinate, bitsPerCoordinate);
                buffer.WritePair(this, patch.GetPoint7Index(), encode, maxCoordinate, bitsPerCoordinate);
                buffer.WritePair(this, patch.GetPoint8Index(), encode, maxCoordinate, bitsPerCoordinate);
                buffer.WritePair(this, patch.GetPoint9Index(), encode, maxCoordinate, bitsPerCoordinate);
                buffer.WritePair(this, patch.GetPoint10Index(), encode, maxCoordinate, bitsPerCoordinate);
                buffer.WritePair(this, patch.GetPoint11Index(), encode, maxCoordinate, bitsPerCoordinate);

                if (full)
                {
                    buffer.WriteExtraSamples(this, patch.Color0Index, outputCount, encode, maxComponent, bitsPerComponent);
                    buffer.WriteExtraSamples(this, patch.Color1Index, outputCount, encode, maxComponent, bitsPerComponent);
                }

                buffer.WriteExtraSamples(this, patch.GetColor2Index(), outputCount, encode, maxComponent, bitsPerComponent);
                buffer.WriteExtraSamples(this, patch.GetColor3Index(), outputCount, encode, maxComponent, bitsPerComponent);

                // Only this record's length is written, so flagged records stay shorter than full
                // ones.
                buffer.WriteBlock(stream, full ? fullLength : flaggedLength);
            }
        }
    }

    /// <summary>
    /// Returns the struct enumerator directly, so foreach over it avoids boxing; the interface
    /// paths below box it.
    /// </summary>
    public PatchEnumerator GetPatchEnumerator() => new PatchEnumerator(this);

    private protected override IEnumerator GetEnumeratorCore() => GetPatchEnumerator();

    /// <summary>
    /// Yields each stored coordinate pair as a two-value span in storage order: twelve for a full
    /// record and eight for a flagged one.
    /// </summary>
    private protected override IEnumerator<CharBuffer<double>> EnumeratePoints()
    {
        using (PatchEnumerator patches = GetPatchEnumerator())
        {
            while (patches.MoveNext())
            {
                Patch patch = patches.Current;

                if (patch.GetEdgeFlag() == EdgeFlag.None)
                {
                    yield return GetSampleSpan(patch.Point0Index, 2);
                    yield return GetSampleSpan(patch.Point1Index, 2);
                    yield return GetSampleSpan(patch.Point2Index, 2);
                    yield return GetSampleSpan(patch.Point3Index, 2);
                }

                yield return GetSampleSpan(patch.GetPoint4Index(), 2);
                yield return GetSampleSpan(patch.GetPoint5Index(), 2);
                yield return GetSampleSpan(patch.GetPoint6Index(), 2);
                yield return GetSampleSpan(patch.GetPoint7Index(), 2);
                yield return GetSampleSpan(patch.GetPoint8Index(), 2);
                yield return GetSampleSpan(patch.GetPoint9Index(), 2);
                yield return GetSampleSpan(patch.GetPoint10Index(), 2);
                yield return GetSampleSpan(patch.GetPoint11Index(), 2);
            }
        }
    }

    /// <summary>
    /// Yields the stored color or parameter groups, each outputCount values long: four per full
    /// record and two per flagged one.
    /// </summary>
    private protected override IEnumerator<CharBuffer<double>> EnumerateDomains()
    {
        int outputCount = GetOutputCount();

        using (PatchEnumerator patches = GetPatchEnumerator())
        {
            while (patches.MoveNext())
            {
                Patch patch = patches.Current;

                if (patch.GetEdgeFlag() == EdgeFlag.None)
                {
                    yield return GetSampleSpan(patch.Color0Index, outputCount);
                    yield return GetSampleSpan(patch.Color1Index, outputCount);
                }

                yield return GetSampleSpan(patch.GetColor2Index(), outputCount);
                yield return GetSampleSpan(patch.GetColor3Index(), outputCount);
            }
        }
    }

    /// <summary>
    /// Builds the appearance by converting each patch with the converter that Patch supplies.
    /// </summary>
    private protected override Brush5 BuildAppearance() => ToMeshStream<Patch>(this, Patch.GetConverter(true));

    IEnumerator<Patch> IEnumerable<Patch>.GetEnumerator() => GetPatchEnumerator();

    /// <summary>
    /// Walks the records from the start and builds each Patch from sample indices. Flagged records
    /// reuse the previous Patch's indices, so current must stay the last patch returned. Because
    /// this is a struct, each copy keeps its own position.
    /// </summary>
    public struct PatchEnumerator : IEnumerator<Patch>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly CoonsPatchMesh mesh;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int sampleCount;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int position;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Patch current;

        internal PatchEnumerator(CoonsPatchMesh mesh)
        {
            this.mesh = mesh;
            this.mesh.EnsureLoaded();
            // The count is captured once so that MoveNext and Reset can detect samples added after
            // enumeration began.
            this.sampleCount = this.mesh.GetSampleCount();

            // An empty mesh throws here instead of yielding an empty enumeration.
            if (this.sampleCount <= 0)
                throw new InvalidOperationException(StringTable.Get(-1061097735));

            this.position = 0;
            this.current = default(Patch);
        }

        public Patch Current => this.current;

        public bool MoveNext()
        {
            if (this.sampleCount != this.mesh.GetSampleCount())
                throw new InvalidOperationException(StringTable.Get(-1061097766));

            if (this.position < this.sampleCount)
            {
                int outputCount = this.mesh.GetOutputCount();
                // The value at position is the record's flag, as written by the Add methods and
                // ReadSamples.
                EdgeFlag flag = this.mesh.GetEnumSample(this.position);

                switch (flag)
                {
                    case EdgeFlag.None:
                        // Example for position p and 3 outputs: points 0 to 3 start at p + 1, 3, 5
                        // and 7, colors 0 and 1 start at p + 25 and p + 28, and the next record
                        // starts at p + 37.
                        this.current = new Patch(this.mesh, this.position, this.position + 1, this.position + 3, this.position + 5, this.position + 7, this.position + 25, this.position + 25 + outputCount);

                        this.position += 25 + 4 * outputCount;
                        return true;
                    case EdgeFlag.Edge1:
                        // A flagged record needs a previous patch, so a flagged record at the
                        // start of the list is rejected.
                        if (this.position == 0)
                            throw new InvalidOperationException(StringTable.Get(-1061097875));

                        // Edge1 uses points 3 to 6 and colors 1 and 2 of the previous patch as
                        // this patch's first four points and first two colors.
                        this.current = new Patch(this.mesh, this.position, this.current.Point3Index, this.current.GetPoint4Index(), this.current.GetPoint5Index(), this.current.GetPoint6Index(), this.current.Color1Index, this.current.GetColor2Index());

                        this.position += 17 + 2 * outputCount;
                        return true;
                    case EdgeFlag.Edge2:
                        if (this.position == 0)
                            throw new InvalidOperationException(StringTable.Get(-1061097875));

                        // Edge2 takes points 6 to 9 and colors 2 and 3 of the previous patch.
                        this.current = new Patch(this.mesh, this.position, this.current.GetPoint6Index(), this.current.GetPoint7Index(), this.current.GetPoint8Index(), this.current.GetPoint9Index(), this.current.GetColor2Index(), this.current.GetColor3Index());

                        this.position += 17 + 2 * outputCount;
                        return true;
                    case EdgeFlag.Edge3:
                        if (this.position == 0)
                            throw new InvalidOperationException(StringTable.Get(-1061097875));

                        // Edge3 takes points 9, 10 and 11 and then point 0, with colors 3 and 0,
                        // wrapping around the previous patch.
                        this.current = new Patch(this.mesh, this.position, this.current.GetPoint9Index(), this.current.GetPoint10Index(), this.current.GetPoint11Index(), this.current.Point0Index, this.current.GetColor3Index(), this.current.Color0Index);

                        this.position += 17 + 2 * outputCount;
                        return true;
                    default:
                        // An unrecognised flag stops enumeration because the record's stride
                        // cannot be determined.
                        throw new InvalidOperationException(MessageFormatter.FormatValue(flag));
                }
            }

            // Once the records are used up, Current reads as the default Patch.
            this.current = default(Patch);
            return false;
        }

        public void Dispose()
        {
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        object IEnumerator.Current => this.Current;

        /// <summary>
        /// Reset makes the same change check, then returns to the first record with no previous
        /// patch.
        /// </summary>
        void IEnumerator.Reset()
        {
            if (this.sampleCount != this.mesh.GetSampleCount())
                throw new InvalidOperationException(StringTable.Get(-1061097766));

            this.position = 0;
            this.current = default(Patch);
        }
    }
}
