/*
 * Stores a free-form triangle mesh shading as one flat list of double samples and converts it to
 * and from a packed stream. Each vertex record is a flag, two coordinates and further values. A
 * None flag starts a triangle of three records. Edge1 or Edge2 adds one record that forms a
 * triangle with two vertices of the previous element. SetTriangleNodes, SetEdge and ReadSamples
 * build that layout, and ElementEnumerator walks it for WriteSamples, the span enumerators and
 * BuildAppearance.
 */
using System;
using System.Collections.Generic;
using System.IO;

#region FreeTriangleMesh

internal sealed class TriangleMesh : SampledFunction3, IEnumerable<ElementInfo2>
{
    /// <summary>
    /// Hands ObjectSource.tnn a factory that builds a TriangleMesh from a PdfDictionary through the
    /// private constructor below; as a static constructor it runs once, before the type is first
    /// used.
    /// </summary>
    static TriangleMesh()
    {
        ObjectSource.tnn(PdfObjectFactory.ForDictionary<TriangleMesh>(dictionary => new TriangleMesh(dictionary)));
    }

    private TriangleMesh(PdfDictionary dictionary)
        : base(dictionary)
    {
    }

    public TriangleMesh(IList<Colorant> property = null, ColorSpace geometry = null)
        : base(ShadingType.FreeTriangleMesh, property, geometry, false)
    {
    }

    /// <summary>
    /// The arguments are stored under other names: faceCount through SetBitsPerSample, locusCount
    /// through SetSize and seriesCount through SetNodeCount. ReadSamples and WriteSamples later
    /// pass them to the pair, extra-sample and flag-code calls respectively. The Encode array is
    /// built last because it reads GetColorSpace and SubFunctions.
    /// </summary>
    public TriangleMesh(int faceCount, int locusCount, int seriesCount, BlendMode3 iDataSource, BlendMode3 eDataSource, IList<Colorant> property = null, ColorSpace geometry = null)
        : base(ShadingType.FreeTriangleMesh, property, geometry, true)
    {
        this.SetBitsPerSample(faceCount);
        this.SetSize(locusCount);
        this.SetNodeCount(seriesCount);
        this.SetEncode(SampledFunction3.BuildEncodeArray(iDataSource, eDataSource, SubFunctions, this.GetColorSpace()));
    }

    public override ShadingType Kind() => ShadingType.FreeTriangleMesh;

    /// <summary>
    /// Kept in the Order entry; ReadSamples and WriteSamples pass it to ReadSampleCode and
    /// WriteSampleCode.
    /// </summary>
    public int NodeCount()
    {
        return this.GetOrder();
    }

    private void SetNodeCount(int value)
    {
        this.SetOrder(value);
    }

    /// <summary>
    /// Every point is checked before ExtendSamples is called, so an ArgumentException leaves the
    /// samples unchanged. With HasRange each point must satisfy baxe and supplies one baxh value.
    /// Otherwise no point may satisfy baxe, and each supplies GetComponentCount values from baxf,
    /// whose mkj must equal the mesh color space.
    /// </summary>
    public void SetTriangleNodes(Point3 p0, Point3 p1, Point3 p2)
    {
        if (this.HasRange())
        {
            if (!p0.baxe())
                throw new ArgumentException(StringTable.bvwc(-1061097492), StringTable.bvwc(-1061101012));

            if (!p1.baxe())
                throw new ArgumentException(StringTable.bvwc(-1061097492), StringTable.bvwc(-1061101017));

            if (!p2.baxe())
                throw new ArgumentException(StringTable.bvwc(-1061097492), StringTable.bvwc(-1061100998));

            // Four slots per vertex: flag 0, two coordinates, baxh. ElementEnumerator strides 3 +
            // GetOutputCount per vertex, so this lines up when GetOutputCount is 1.
            ByteBuffer4<double> s = this.ExtendSamples(12);
            s.bnta(0);
            s.bnta(p0.baxc().bslh());
            s.bnta(p0.baxc().bsli());
            s.bnta(p0.baxh());
            s.bnta(0);
            s.bnta(p1.baxc().bslh());
            s.bnta(p1.baxc().bsli());
            s.bnta(p1.baxh());
            s.bnta(0);
            s.bnta(p2.baxc().bslh());
            s.bnta(p2.baxc().bsli());
            s.bnta(p2.baxh());

            return;
        }

        if (p0.baxe())
            throw new ArgumentException(StringTable.bvwc(-1061101438), StringTable.bvwc(-1061101043));

        if (p1.baxe())
            throw new ArgumentException(StringTable.bvwc(-1061101438), StringTable.bvwc(-1061101056));

        if (p2.baxe())
            throw new ArgumentException(StringTable.bvwc(-1061101438), StringTable.bvwc(-1061101029));

        if (p0.baxf().mkj() != this.GetColorSpace())
            throw new ArgumentException(StringTable.bvwc(-1061101131), StringTable.bvwc(-1061100946));

        if (p1.baxf().mkj() != this.GetColorSpace())
            throw new ArgumentException(StringTable.bvwc(-1061101131), StringTable.bvwc(-1061100959));

        if (p2.baxf().mkj() != this.GetColorSpace())
            throw new ArgumentException(StringTable.bvwc(-1061101131), StringTable.bvwc(-1061100940));

        // Worked example: with three components 9 + 9 = 18 values are reserved, and the vertex
        // records start at offsets 0, 6 and 12. When GetOutputCount is also 3, ElementEnumerator
        // finds their coordinates at position + 1, + 7 and + 13.
        int count = this.GetColorSpace().GetComponentCount();

        ByteBuffer4<double> t = this.ExtendSamples(9 + (3 * count));
        t.bnta(0);
        t.bnta(p0.baxc().bslh());
        t.bnta(p0.baxc().bsli());

        for (int i = 0; i < count; i++)
            t.bnta(p0.baxf()[i]);

        t.bnta(0);
        t.bnta(p1.baxc().bslh());
        t.bnta(p1.baxc().bsli());

        for (int i = 0; i < count; i++)
            t.bnta(p1.baxf()[i]);

        t.bnta(0);
        t.bnta(p2.baxc().bslh());
        t.bnta(p2.baxc().bsli());

        for (int i = 0; i < count; i++)
            t.bnta(p2.baxf()[i]);
    }

    /// <summary>
    /// Adds one vertex record. ElementEnumerator pairs it with the previous element's bzfo and bzfp
    /// for Edge1, or its bzfn and bzfp for Edge2.
    /// </summary>
    public void SetEdge(EdgeFlag edge, Point3 p1)
    {
        if (edge < EdgeFlag.Edge1 || edge > EdgeFlag.Edge2)
            throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061100977), edge, RangeFormatter.bqkw(EdgeFlag.Edge1, EdgeFlag.Edge2));

        bool pos = this.HasRange();

        ByteBuffer4<double> s;
        int count;

        if (pos)
        {
            if (!p1.baxe())
                throw new ArgumentException(StringTable.bvwc(-1061097492), StringTable.bvwc(-1061100990));

            // In range mode the record is flag, two coordinates and one baxh value; count stays 0
            // because no component loop runs.
            count = 0;
            s = this.ExtendSamples(3 + 1);
        }
        else
        {
            if (p1.baxe())
                throw new ArgumentException(StringTable.bvwc(-1061101438), StringTable.bvwc(-1061100971));

            ColorSpace t = this.GetColorSpace();

            if (p1.baxf().mkj() != this.GetColorSpace())
                throw new ArgumentException(StringTable.bvwc(-1061101131), StringTable.bvwc(-1061100632));

            count = t.GetComponentCount();
            s = this.ExtendSamples(3 + count);
        }

        if (s.Count == 0)
            throw new InvalidOperationException(StringTable.bvwc(-1061101193));

        // The flag fills the record's first slot, where ElementEnumerator reads it through
        // GetEnumSample to pick the record length.
        s.bnta((int)edge);
        s.bnta(p1.baxc().bslh());
        s.bnta(p1.baxc().bsli());

        if (pos)
            s.bnta(p1.baxh());
        else
        {
            for (int i = 0; i < count; i++)
                s.bnta(p1.baxf()[i]);
        }
    }

    /// <summary>
    /// Only a None flag writes all three vertices; other flags write bzfw alone, since the other
    /// two come from the previous element.
    /// </summary>
    internal void SetElement(ElementInfo2 e)
    {
        if (e.bzfr() == EdgeFlag.None)
        {
            this.SetTriangleNodes(e.bzfs(), e.bzfu(), e.bzfw());
            return;
        }

        this.SetEdge(e.bzfr(), e.bzfw());
    }

    public TriangleMesh SetOrientedFlag(bool value)
    {
        this.Save(value, true);
        return this;
    }

    /// <summary>
    /// Decodes the packed stream into the layout the setters build. Each pass reads one vertex
    /// block. If its flag is None, the rest of the triangle (count2) is read into the same buffer
    /// at offset minCapacity. Reading ends at the first incomplete vertex block, so shorter
    /// trailing data is dropped.
    /// </summary>
    private protected override ByteBuffer4<double> ReadSamples(Stream p0)
    {
        ByteBuffer4<double> result = new ByteBuffer4<double>();
        SampledFunction3.SampleBuffer h = default;

        int faceCount = this.NodeCount();
        int count = this.GetBitsPerSample();
        int count1 = this.GetSize();
        int supplementCount = this.GetOutputCount();
        // Worked example: faceCount 8, count 16, three outputs and count1 8 give 8 + 32 + 24 = 64,
        // so ByteCount gets 192 for a triangle and 64 for one vertex.
        int faceLength = faceCount + (2 * count) + (supplementCount * count1);
        const int r = 3;
        int targetCapacity = SampledFunction3.ByteCount(r * faceLength);
        int minCapacity = SampledFunction3.ByteCount(faceLength);
        int count2 = targetCapacity - minCapacity;
        const int A = 3;
        int faceLength2 = A + supplementCount;
        bool w;
        int x = r * faceLength2;
        var enabledProperties = this.afde();
        uint i = SampledFunction3.MaxSampleValue(count);
        uint j = SampledFunction3.MaxSampleValue(count1);
        EdgeFlag k;
        LinearMapping[] l;

        l = SampledFunction3.CreateSampleNodesStart(enabledProperties, i, j);
        h = SampledFunction3.SampleBuffer.Create(targetCapacity, count, count1, faceCount);
        while (h.ReadBlock(p0, minCapacity) == minCapacity)
        {
            k = h.ReadSampleCode(faceCount);
            w = k == EdgeFlag.None;

            // If the last two records of a triangle are truncated, reading stops before its
            // flag is added.
            if (w && h.ReadBlockAt(p0, count2, minCapacity) != count2)
                break;

            // The flag picks the length handed to bnsz: x for the three records of a triangle,
            // faceLength2 for one edge record.
            result.bnsz(w ? x : faceLength2);
            result.bnta((int)k);

            // The first two triangle vertices are read here, each followed by the next vertex's
            // flag code, so the shared tail reads the last vertex in both cases.
            if (w)
            {
                h.ReadEncodedPair(result, l, count);
                h.ReadExtraSamples(result, supplementCount, l, count1);
                k = h.ReadSampleCode(faceCount);
                result.bnta((int)k);
                h.ReadEncodedPair(result, l, count);
                h.ReadExtraSamples(result, supplementCount, l, count1);
                k = h.ReadSampleCode(faceCount);
                result.bnta((int)k);
            }

            h.ReadEncodedPair(result, l, count);
            h.ReadExtraSamples(result, supplementCount, l, count1);
        }

        return result;
    }

    /// <summary>
    /// Mirrors ReadSamples element by element. Because it walks ElementEnumerator, an empty mesh
    /// throws instead of writing nothing.
    /// </summary>
    private protected override void WriteSamples(Stream p0)
    {
        SampledFunction3.SampleBuffer h = default;

        int faceCount = this.NodeCount();
        int count = this.GetBitsPerSample();
        int count1 = this.GetSize();
        int supplementCount = this.GetOutputCount();
        int count2 = faceCount + (2 * count) + (supplementCount * count1);
        int r = SampledFunction3.ByteCount(3 * count2);
        EdgeFlag k;
        bool j;
        int count3 = SampledFunction3.ByteCount(count2);
        uint iColorCount = SampledFunction3.MaxSampleValue(count);
        uint eColorCount = SampledFunction3.MaxSampleValue(count1);
        var enabledPropertyTests = this.afde();
        LinearMapping[] l = SampledFunction3.CreateSampleNodesEnd(enabledPropertyTests, iColorCount, eColorCount);

        h = SampledFunction3.SampleBuffer.Create(r, count, count1, faceCount);
        using (ElementEnumerator g = this.GetElementEnumerator())
        {
            while (g.MoveNext())
            {
                ElementInfo2 e = g.Current;

                k = e.bzfr();
                h.WriteSampleCode(k, faceCount);
                j = k == EdgeFlag.None;

                // Inner triangle vertices are each followed by a None flag code. WriteBlock then
                // flushes r, the three-vertex size, rather than count3. The + 2 offsets skip a
                // vertex's two coordinates.
                if (j)
                {
                    h.WritePair(this, e.bzfn, l, iColorCount, count);
                    h.WriteExtraSamples(this, e.bzfn + 2, supplementCount, l, eColorCount, count1);
                    h.WriteSampleCode(EdgeFlag.None, faceCount);
                    h.WritePair(this, e.bzfo, l, iColorCount, count);
                    h.WriteExtraSamples(this, e.bzfo + 2, supplementCount, l, eColorCount, count1);
                    h.WriteSampleCode(EdgeFlag.None, faceCount);
                }

                h.WritePair(this, e.bzfp, l, iColorCount, count);
                h.WriteExtraSamples(this, e.bzfp + 2, supplementCount, l, eColorCount, count1);
                h.WriteBlock(p0, j ? r : count3);
            }
        }
    }

    /// <summary>
    /// Walks the flat samples record by record, producing ElementInfo2 values whose three offsets
    /// each point past a flag at a vertex's first coordinate.
    /// </summary>
    public struct ElementEnumerator : IEnumerator<ElementInfo2>
    {
        private readonly TriangleMesh owner;
        private readonly int sampleCount;

        private int position;
        private ElementInfo2 current;

        internal ElementEnumerator(TriangleMesh p0)
        {
            this.owner = p0;
            // The count is captured after EnsureLoaded. Zero or fewer samples throws, so an empty
            // mesh fails here instead of yielding nothing.
            this.owner.EnsureLoaded();
            this.sampleCount = this.owner.GetSampleCount();

            if (this.sampleCount <= 0)
                throw new InvalidOperationException(StringTable.bvwc(-1061097735));

            this.position = 0;
            this.current = default;
        }

        public ElementInfo2 Current => this.current;

        public bool MoveNext()
        {
            // A sample count that differs from the captured one means the list changed during
            // enumeration.
            if (this.sampleCount != this.owner.GetSampleCount())
                throw new InvalidOperationException(StringTable.bvwc(-1061097766));

            if (this.position < this.sampleCount)
            {
                int i = this.owner.GetOutputCount();
                EdgeFlag k = this.owner.GetEnumSample(this.position);

                switch (k)
                {
                    case EdgeFlag.None:
                        // With i outputs a triangle spans 9 + 3i values; for i = 1 the offsets are
                        // position + 1, + 5 and + 9, and the next record starts at position + 12.
                        this.current = new ElementInfo2(this.owner, k, (this.position + 1), (this.position + 4 + i), (this.position + 7 + (2 * i)));
                        this.position += (9 + (3 * i));
                        return true;
                    case EdgeFlag.Edge1:
                        // An edge record at the start has no earlier element to take vertices
                        // from.
                        if (this.position == 0)
                            throw new InvalidOperationException(StringTable.bvwc(-1061097875));

                        // current still holds the previous element here, which is what chains edge
                        // records onto it.
                        this.current = new ElementInfo2(this.owner, k, this.current.bzfo, this.current.bzfp, (this.position + 1));
                        this.position += 3 + i;
                        return true;
                    case EdgeFlag.Edge2:
                        if (this.position == 0)
                            throw new InvalidOperationException(StringTable.bvwc(-1061097875));

                        this.current = new ElementInfo2(this.owner, k, this.current.bzfn, this.current.bzfp, (this.position + 1));
                        this.position += 3 + i;
                        return true;
                    default:
                        throw new InvalidOperationException(MessageFormatter.FormatValue(k));
                }
            }

            this.current = default;
            return false;
        }

        public void Dispose()
        {
        }

        object System.Collections.IEnumerator.Current => this.Current;

        void System.Collections.IEnumerator.Reset()
        {
            if (this.sampleCount != this.owner.GetSampleCount())
                throw new InvalidOperationException(StringTable.bvwc(-1061097766));

            this.position = 0;
            this.current = default;
        }
    }

    public ElementEnumerator GetElementEnumerator()
    {
        return new ElementEnumerator(this);
    }

    private protected override System.Collections.IEnumerator GetEnumeratorCore()
    {
        return this.GetElementEnumerator();
    }

    /// <summary>
    /// Yields each stored vertex's two coordinates once: three spans for a triangle, one for an
    /// edge record, whose other vertices were already yielded.
    /// </summary>
    private protected override IEnumerator<CharBuffer<double>> __n960b716a711ee932693bafe1()
    {
        using (ElementEnumerator e = this.GetElementEnumerator())
        {
            while (e.MoveNext())
            {
                var p = e.Current;

                if (p.bzfr() == EdgeFlag.None)
                {
                    yield return this.GetSampleSpan(p.bzfn, 2);
                    yield return this.GetSampleSpan(p.bzfo, 2);
                }

                yield return this.GetSampleSpan(p.bzfp, 2);
            }
        }
    }

    /// <summary>
    /// Same walk, but each span holds the GetOutputCount values stored after a vertex's
    /// coordinates.
    /// </summary>
    private protected override IEnumerator<CharBuffer<double>> EnumerateDomains()
    {
        int V = this.GetOutputCount();
        using (ElementEnumerator e = this.GetElementEnumerator())
        {
            while (e.MoveNext())
            {
                var p = e.Current;

                if (p.bzfr() == EdgeFlag.None)
                {
                    yield return this.GetSampleSpan(p.bzfn + 2, V);
                    yield return this.GetSampleSpan(p.bzfo + 2, V);
                }

                yield return this.GetSampleSpan(p.bzfp + 2, V);
            }
        }
    }

    /// <summary>
    /// Passes the mesh itself as the ElementInfo2 source, so ToMeshStream consumes the elements
    /// that ElementEnumerator produces.
    /// </summary>
    private protected override Brush5 BuildAppearance() => this.ToMeshStream<ElementInfo2>(this, null);

    IEnumerator<ElementInfo2> IEnumerable<ElementInfo2>.GetEnumerator() => this.GetElementEnumerator();
}

#endregion FreeTriangleMesh
