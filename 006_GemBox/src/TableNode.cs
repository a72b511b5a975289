/*
 * Holds an image reader, an array of BufferSlice entries and a byte ArrayPool behind plain get and
 * set pairs with no checks, so each may be null until set.
 */
using System.Buffers;
using System.Diagnostics;

#nullable disable
internal sealed class TableNode : jsm
{
  private IImageReader input;
  private TableNode.BufferSlice[] slices;
  private ArrayPool<byte> pool;

  public IImageReader GetInput() => this.input;

  public void SetInput(IImageReader value) => this.input = value;

  public TableNode.BufferSlice[] GetSlices() => this.slices;

  public void SetSlices(TableNode.BufferSlice[] value) => this.slices = value;

  public ArrayPool<byte> GetPool() => this.pool;

  public void SetPool(ArrayPool<byte> value) => this.pool = value;

  /// <summary>
  /// An immutable record of a reader with an offset and a length; the constructor stores them as
  /// given without checking the range.
  /// </summary>
  public struct BufferSlice
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly IImageReader Reader;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly int Offset;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly int Length;

    public BufferSlice(IImageReader reader, int offset, int length)
    {
      this.Reader = reader;
      this.Offset = offset;
      this.Length = length;
    }
  }
}
