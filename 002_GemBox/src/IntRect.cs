/*
 * Stores an integer rectangle as inclusive left, top, right and bottom edges. It can be built from
 * integers, from rounded floating values, from a scaled PreciseRect or from four Int32 values read
 * from a stream. Width and height count both edges, so left 2 and right 5 give width 4. The
 * PreciseRect conversions move between this edge form and a left, top, width, height form.
 */
using System;
using System.IO;

internal readonly struct IntRect {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int left;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int top;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int right;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int bottom;

    private IntRect(int left, int top, int right, int bottom) {
        this.left = left;
        this.top = top;
        this.right = right;
        this.bottom = bottom;
    }

    public int Left() { return this.left; }

    public int Top() { return this.top; }

    public int Right() { return this.right; }

    public int Bottom() { return this.bottom; }

    /// <summary>
    /// The edges are inclusive, so the added 1 makes a rectangle whose left equals its right one
    /// unit wide.
    /// </summary>
    public int Width() => this.Right() - this.Left() + 1;

    public int Height() => this.Bottom() - this.Top() + 1;

    public IntSize2D ToSize() { var size = IntSize2D.Create(this.Width(), this.Height()); return size; }

    #region Methods

    public static IntRect Create(int left, int top, int right, int bottom) {
        var rect = new IntRect(left, top, right, bottom);
        return rect;
    }

    /// <summary>
    /// Each float is widened to double before rounding; Math.Round rounds halves to even, so 2.5
    /// becomes 2 and 3.5 becomes 4.
    /// </summary>
    public static IntRect Create(float left, float top, float right, float bottom) {
        var rect = new IntRect((int)Math.Round((double)left), (int)Math.Round((double)top), (int)Math.Round((double)right), (int)Math.Round((double)bottom));
        return rect;
    }

    public static IntRect Create(double left, double top, double right, double bottom) {
        var rect = new IntRect((int)Math.Round(left), (int)Math.Round(top), (int)Math.Round(right), (int)Math.Round(bottom));
        return rect;
    }

    /// <summary>
    /// Horizontal edges are scaled by scale.X and vertical edges by scale.Y before rounding; a left
    /// of 1.3 with scale.X of 2 gives 2.6, stored as 3.
    /// </summary>
    public static IntRect Create(PreciseRect rect, System.Numerics.Vector2 scale) {
        var result = Create(rect.GetLeft() * scale.X, rect.GetTop() * scale.Y, rect.GetRight() * scale.X, rect.GetBottom() * scale.Y);
        return result;
    }

    /// <summary>
    /// C# evaluates arguments left to right, so the four reads fill left, top, right and bottom in
    /// the same order Write emits them.
    /// </summary>
    public static IntRect Read(Stream stream) {
        var rect = new IntRect(StreamExtensions5.ReadInt32(stream), StreamExtensions5.ReadInt32(stream), StreamExtensions5.ReadInt32(stream), StreamExtensions5.ReadInt32(stream));
        return rect;
    }

    public void Write(Stream stream) {
        StreamExtensions5.WriteInt32(stream, this.Left());
        StreamExtensions5.WriteInt32(stream, this.Top());
        StreamExtensions5.WriteInt32(stream, this.Right());
        StreamExtensions5.WriteInt32(stream, this.Bottom());
    }

    /// <summary>
    /// The text shows width and height, not right and bottom.
    /// </summary>
    public override string ToString() =>
        $"{ResourceStrings.ResolveString(1898437039)}{this.Left()}{ResourceStrings.ResolveString(1898437567)}{this.Top()}{ResourceStrings.ResolveString(1898433959)}{this.Width()}{ResourceStrings.ResolveString(1898437567)}{this.Height()}{ResourceStrings.ResolveString(1898434009)}";

    /// <summary>
    /// Width and height come from the inclusive edges, so edges 2 to 5 become a width of 4.
    /// </summary>
    public static implicit operator PreciseRect(IntRect rect) => new PreciseRect((double)rect.Left(), (double)rect.Top(), (double)rect.Width(), (double)rect.Height());

    /// <summary>
    /// The rounded right and bottom of the PreciseRect are stored directly as the inclusive right
    /// and bottom edges.
    /// </summary>
    public static implicit operator IntRect(PreciseRect rect) => new IntRect((int)Math.Round(rect.GetLeft()), (int)Math.Round(rect.GetTop()), (int)Math.Round(rect.GetRight()), (int)Math.Round(rect.GetBottom()));

    #endregion
}
