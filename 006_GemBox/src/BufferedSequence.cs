/*
 * Wraps a block of pixels with its execution settings and pixel storage source. The constructor
 * rejects a null settings or source and puts the pixels in a disposable buffer. ToMemory and
 * ReadItem read from that buffer until Dispose releases it.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal partial struct BufferedSequence<T> : IDisposable where T : unmanaged, IPixel<T>
{
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public BufferedSequence(ExecutionSettings settings, IPixelStorage source, ReadOnlyMemory<T> pixels)
  {
    Guard.NotNull<ExecutionSettings>(settings, ResourceStrings.GetString(-1865255759));
    Guard.NotNull<IPixelStorage>(source, ResourceStrings.GetString(-1865254999));
    this.context = settings;
    this.source = source;
    this.buffer = new gzp<T>(settings, pixels);
  }

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public readonly ExecutionSettings Context => this.context;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public readonly IPixelStorage Source => this.source;

  [SpecialName]
  public ReadOnlyMemory<T> ToMemory() => this.buffer.bnhu();

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void Apply(am<T> a)
  {
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public readonly byte ReadItem(T a, out T b)
  {
    return (byte) this.buffer.bnhw(a, out b);
  }

  public void Dispose()
  {
    gzp<T> buffer = this.buffer;
    if (buffer != null)
      buffer.Dispose();
    // Clearing the field after disposal makes a second Dispose call do nothing, because the null
    // check skips it.
    this.buffer = (gzp<T>) null;
  }
}
