/// <summary>
/// Carries a decoder's working state between calls as plain values: integer counters, a final flag,
/// and three byte spans named input, output and window. Each field has one get/set pair that reads
/// or stores it unchanged, with no range checks, so callers alone keep the values consistent with
/// the spans. Being a ref struct lets it hold Span fields, but it can only live on the stack: it
/// cannot be boxed, stored in a class field, or captured by a lambda or async method. Copies are
/// independent, so callers must pass it by ref to see each other's updates.
/// </summary>
internal ref struct DecodeState
{
    /// <summary>
    /// Hides each backing field from the debugger's variable windows.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int position;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int length;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int offset;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int mark;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int limit;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Span<byte> input;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Span<byte> output;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Span<byte> window;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int depth;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int level;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool final;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int tally;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int remaining;

    /// <summary>
    /// Getters are readonly members, so calling them on a readonly or in-parameter instance needs
    /// no defensive copy of the struct.
    /// </summary>
    public readonly int GetPosition()
    {
        return this.position;
    }

    /// <summary>
    /// Stores any int, including negatives or values past the spans' lengths, and nothing here
    /// checks it against input or output.
    /// </summary>
    public void SetPosition(int value)
    {
        this.position = value;
    }

    public readonly int GetLength()
    {
        return this.length;
    }

    public void SetLength(int value)
    {
        this.length = value;
    }

    public readonly int GetOffset()
    {
        return this.offset;
    }

    public void SetOffset(int value)
    {
        this.offset = value;
    }

    public readonly int GetMark()
    {
        return this.mark;
    }

    public void SetMark(int value)
    {
        this.mark = value;
    }

    public readonly int GetLimit()
    {
        return this.limit;
    }

    public void SetLimit(int value)
    {
        this.limit = value;
    }

    public readonly System.Span<byte> GetInput()
    {
        return this.input;
    }

    /// <summary>
    /// Assigning a Span keeps a view over the caller's memory, not a copy of its bytes, so writes
    /// through either view are seen by both.
    /// </summary>
    public void SetInput(System.Span<byte> value)
    {
        this.input = value;
    }

    public readonly System.Span<byte> GetOutput()
    {
        return this.output;
    }

    public void SetOutput(System.Span<byte> value)
    {
        this.output = value;
    }

    public readonly System.Span<byte> GetWindow()
    {
        return this.window;
    }

    public void SetWindow(System.Span<byte> value)
    {
        this.window = value;
    }

    public readonly int GetDepth()
    {
        return this.depth;
    }

    public void SetDepth(int value)
    {
        this.depth = value;
    }

    public readonly int GetLevel()
    {
        return this.level;
    }

    public void SetLevel(int value)
    {
        this.level = value;
    }

    /// <summary>
    /// A default-initialized state starts with this false, every integer at zero and every span
    /// empty.
    /// </summary>
    public readonly bool GetFinal()
    {
        return this.final;
    }

    public void SetFinal(bool value)
    {
        this.final = value;
    }

    public readonly int GetTally()
    {
        return this.tally;
    }

    public void SetTally(int value)
    {
        this.tally = value;
    }

    public readonly int GetRemaining()
    {
        return this.remaining;
    }

    public void SetRemaining(int value)
    {
        this.remaining = value;
    }
}
