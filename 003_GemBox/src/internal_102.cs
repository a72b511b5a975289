internal ref partial struct Tessellator {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Nullable<float> width;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int stemCount;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private float x;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly System.Random random = new System.Random();

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private float y;

    /// <summary>
    /// Operand stack, created in the constructor with room for 50 values.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private kif<float> stack;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.ReadOnlySpan<byte> charString;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.ReadOnlySpan<byte[]> globalSubrs;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.ReadOnlySpan<byte[]> localSubrs;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private TransformingSink sink;

    public Tessellator(
        System.ReadOnlySpan<byte> charString, 
        System.ReadOnlySpan<byte[]> globalSubrs, 
        System.ReadOnlySpan<byte[]> localSubrs, 
        int nominalWidthX) {
        sink = default(TransformingSink);
        this.charString = charString;
        this.globalSubrs = globalSubrs;
        this.localSubrs = localSubrs;
        this.nominalWidthX = nominalWidthX;
        // The biases depend only on the subroutine counts, so they are computed once here rather
        // than on every run.
        globalBias = GetBias(this.globalSubrs.Length);
        localBias = GetBias(this.localSubrs.Length);
        transientArray = new System.Collections.Generic.Dictionary<int,float>();
        x = default(float);
        y = default(float);
        width = default(System.Nullable<float>);
        stemCount = 0;
        stack = new kif<float>(50);
        isFinished = false;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int nominalWidthX;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int globalBias;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int localBias;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.Dictionary<int, float> transientArray;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool isFinished;

    /// <summary>
    /// Runs the charstring into an internal path through a sink whose scale (1, -1) flips the y
    /// axis, and returns what that path gives from avwl. Reset runs first, so a second call starts
    /// at the origin with an empty stack.
    /// </summary>
    public BoundingBox Build() {
        Reset();
        elc internalPath;
        internalPath = new elc();
        sink = new TransformingSink(
            internalPath, 
            System.Numerics.Vector2.Zero, 
            new System.Numerics.Vector2(1f, -1f), 
            System.Numerics.Vector2.Zero, 
            System.Numerics.Matrix3x2.Identity);
        cfxu(charString);
        // Closes any figure left open by the last drawing operator.
        if (sink.IsPathOpen())
            sink.EndFigure();
        return internalPath.avwl();
    }

    /// <summary>
    /// Follows the same sequence as Build, but draws into the caller's sink with the caller's
    /// origin, scale, offset and transform.
    /// </summary>
    public void Run(
        IPathSink target, 
        System.Numerics.Vector2 origin, 
        System.Numerics.Vector2 scale, 
        System.Numerics.Vector2 offset, 
        System.Numerics.Matrix3x2 transform) {
        Reset();
        sink = new TransformingSink(target, origin, scale, offset, transform);
        cfxu(charString);
        if (sink.IsPathOpen())
            sink.EndFigure();
    }

    /// <summary>
    /// Calls stack.cgfs only once; later calls return at once because isFinished stays set.
    /// </summary>
    public void Finish() {
        if (isFinished)
            return;
        stack.cgfs();
        isFinished = true;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static int GetBias(int count) {
        if (count == 0)
            return 0;
        if (count >= 1240) {
            if (count >= 33900)
                return 32768;
            return 1131;
        }
        return 107;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private void ParseStems() {
        if (stack.cgfk() % 2 != 0)
            StoreWidth();
        stemCount += stack.cgfk() >> 1;
        stack.cgfr();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private void StoreWidth() {
        float value;
        value = width.GetValueOrDefault();
        if (!width.HasValue) {
            value = stack.cgfp() + nominalWidthX;
            width = new System.Nullable<float>(value);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private void Reset() {
        x = 0;
        y = 0;
        width = default(System.Nullable<float>);
        stemCount = 0;
        stack.cgfr();
        transientArray.Clear();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static void ThrowInvalidOperator(byte command) => throw new ExpressionException(StringTable.GetLabel(-535600712) + command);

}

/// <summary>
/// Recognises a format by an 8-byte value read big-endian from the start of the header. A header
/// shorter than 8 bytes, or one with any other value, makes Parse return null; otherwise Parse
/// returns the result of bjx.abfo().
/// </summary>
internal sealed class MagicDetector : FormatDetector {
    public MagicDetector() { }

    [System.Runtime.CompilerServices.SpecialName]
    public int HeaderLength() => 8;

    public IStringList Parse(System.ReadOnlySpan<byte> header) {
        if (!HasSignature(header))
            return null;
        return bjx.abfo();
    }

    private bool HasSignature(System.ReadOnlySpan<byte> header) {
        return header.Length >= HeaderLength() && System.Buffers.Binary.BinaryPrimitives.ReadUInt64BigEndian(header) == 9894494448401390090ul;
    }
}
