internal ref partial struct ScanlineSweep
{
    public static ScanlineSweep Create(IPathShape shape, int width, int height, int sampleCount, StrokeStyle2 style, MemoryPool pool)
    {
        using BufferList buffers = BufferList.Build(shape, pool);
        SampleBuffer samples = SampleBuffer.atth(buffers, pool, sampleCount);
        ScanlineSweep sweep = new(samples, buffers.GetTotalLength() * 2, width, height, sampleCount, style, pool);

        // Sorting has to happen before any MoveNext or Advance, because the cursor loops rely on
        // the order arrays.
        sweep.SortEdges();

        return sweep;
    }

    private void SortEdges()
    {
        // The front of coordinates and the bfxp span, viewed as floats, are reused as scratch
        // space for the sort keys.
        System.Span<float> startKeys = this.coordinates.Slice(0, this.startOrder.Length);
        System.Span<float> endKeys = System.Runtime.InteropServices.MemoryMarshal.Cast<int, float>(this.state.bfxp);

        for (int index = 0; index < this.points.Length; index++)
        {
            ref SamplePoint point = ref this.points[index];

            startKeys[index] = point.bxrx;
            endKeys[index] = point.bxry;

            this.startOrder[index] = index;
            this.endOrder[index] = index;
        }

        // AddStartedEdges and RemoveEndedEdges stop at the first key above Position, so every due
        // edge is visited only if these index spans end up in ascending key order.
        IndexSorter.bxnk<int>(startKeys, this.startOrder);
        IndexSorter.bxnk<int>(endKeys, this.endOrder);

        this.Prime();
    }

    private void Prime()
    {
        if (this.points.Length == 0)
            return;

        this.Position = this.points[this.startOrder[0]].bxrx;
        // The first start key already set Position, so the next start to look at is the second
        // one.
        int startIndex = 1;
        int endIndex = 0;

        while (this.Position < this.extent)
        {
            this.AddStartedEdges();
            this.RemoveEndedEdges();

            this.state.bfxu();

            bool hasStart = startIndex < this.startOrder.Length;
            bool hasEnd = endIndex < this.endOrder.Length;

            if (!hasStart && !hasEnd)
                break;

            float nextStart = hasStart ? this.points[this.startOrder[startIndex]].bxrx : float.MaxValue;
            float nextEnd = hasEnd ? this.points[this.endOrder[endIndex]].bxry : float.MaxValue;

            // The start and end sequences are merged by their next key, with ties going to the end
            // side; with a next start of 2.0 and a next end of 2.0, the end is taken first.
            if (nextStart < nextEnd)
            {
                this.Position = nextStart;
                startIndex++;
            }
            else
            {
                this.Position = nextEnd;
                endIndex++;
            }
        }
    }

    public bool MoveNext()
    {
        // rowEnd is one unit past Index, and Position sits one Step back so the first Advance
        // lands on Index. With Index 4 and Step 0.25, Advance samples 4.0, 4.25, 4.5 and 4.75,
        // then returns false at 5.0.
        this.Index = this.Index + 1;
        this.rowEnd = this.Index + 1;
        this.Position = this.Index - this.Step;

        return this.Index < this.rowCount;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public bool Advance()
    {
        this.Position = this.Position + this.Step;
        this.AddStartedEdges();
        this.RemoveEndedEdges();
        return this.Position < this.rowEnd;
    }

    public int GetActiveCount()
    {
        return this.state.bfxq();
    }

    public System.ReadOnlySpan<float> GetValues()
    {
        // A style of 0 selects bfxv; any other style selects bfxw, which also reads weights.
        return this.style == 0 ? this.state.bfxv(this.Position, this.points, this.coordinates) : this.state.bfxw(this.Position, this.points, this.coordinates, this.weights);
    }

    public void Dispose()
    {
        // Releases both pooled buffers; values from GetValues and the spans must not be used after
        // this call.
        this.sampleBuffer.Dispose();
        this.indexOwner.Dispose();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private void AddStartedEdges()
    {
        while (this.startCursor < this.startOrder.Length)
        {
            int edge = this.startOrder[this.startCursor];

            // The test is inclusive, so an edge whose start equals Position becomes active at that
            // step.
            if (this.points[edge].bxrx > this.Position)
                break;

            this.state.bfxs(edge);
            this.startCursor++;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private void RemoveEndedEdges()
    {
        while (this.endCursor < this.endOrder.Length)
        {
            int edge = this.endOrder[this.endCursor];

            // An edge whose start and end both lie at or before Position is added and removed
            // within the same Advance.
            if (this.points[edge].bxry > this.Position)
                break;

            this.state.bfxt(edge);
            this.endCursor++;
        }
    }
    private readonly int extent;
    private readonly int rowCount;
    private readonly StrokeStyle2 style;
    private readonly SampleBuffer sampleBuffer;
    private readonly System.Span<SamplePoint> points;
    private readonly System.Buffers.IMemoryOwner<int> indexOwner;
    private readonly System.Span<int> startOrder;
    private readonly System.Span<int> endOrder;
    private SweepState state;
    private readonly System.Span<float> coordinates;
    private readonly System.Span<WeightSample> weights;
    private int startCursor;
    private int endCursor;
    private float rowEnd;
    internal readonly System.Span<int> ActiveIndices;
    public readonly float Step;
    public readonly float Start;
    public readonly int Count;
    public int Index;
    public float Position;
}
