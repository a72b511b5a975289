/*
 * Abstract StreamBase that holds the Stream it wraps and passes pool, buffer size, length and
 * decode mode to the base class; subclasses supply the cursor, byte skipping and span filling.
 */
using System;
using System.Diagnostics;
using System.IO;

internal abstract class BufferedStreamBase : StreamBase
{
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly Stream baseStream;

   public abstract CompressionType2 GetCursor();

   public abstract void SkipBytes(int count);

   public abstract void __n29abe9e87ed86a5face41887(Span<byte> buffer, int count);

   protected BufferedStreamBase(Stream stream, MemoryPoolBase pool, int bufferSize, int length, DecodeBuffer decodeBuffer = DecodeBuffer.None)
      : base(pool, bufferSize, length, decodeBuffer)
   {
      this.baseStream = stream;
   }

   public Stream GetBaseStream()
   {
      return this.baseStream;
   }
}
