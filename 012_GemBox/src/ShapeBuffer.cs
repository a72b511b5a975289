/*
 * Holds the inputs of one shaping pass: a source frame, an array of segments and a byte array
 * pool. Everything is exposed through plain get and set methods with no validation, so callers
 * must set whichever parts they need before use.
 */
using System.Buffers;
using System.Diagnostics;

internal sealed class ShapeBuffer : IOptions
{
  private FrameHolder source;
  private ShapeBuffer.ShapeSegment[] segments;
  private ArrayPool<byte> pool;

  public ShapeBuffer()
  {
  }

  public FrameHolder Source() => this.source;

  public void SetSource(FrameHolder value) => this.source = value;

  public ShapeBuffer.ShapeSegment[] Segments() => this.segments;

  public void SetSegments(ShapeBuffer.ShapeSegment[] value) => this.segments = value;

  public ArrayPool<byte> Pool() => this.pool;

  public void SetPool(ArrayPool<byte> value) => this.pool = value;

  /// <summary>
  /// Marks a run of length items starting at start that uses one typeface; neither bound is checked
  /// against any buffer, and the fields are hidden from the debugger.
  /// </summary>
  public struct ShapeSegment
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly FrameHolder typeface;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly int start;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly int length;

    public ShapeSegment(FrameHolder typeface, int start, int length)
    {
      this.typeface = typeface;
      this.start = start;
      this.length = length;
    }
  }
}
