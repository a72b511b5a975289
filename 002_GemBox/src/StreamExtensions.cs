/*
 * Gets the bytes of a MemoryStream as an ArraySegment. It uses TryGetBuffer when the buffer is
 * exposable; otherwise it captures the array that WriteTo passes to a per-thread, write-only
 * stream.
 */
using System;
using System.Diagnostics;
using System.IO;

internal static class StreamExtensions
{
   private sealed class SegmentCaptureStream : Stream
   {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      private int writeCount;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      private ArraySegment<byte> segment;

      public SegmentCaptureStream()
         : base()
       {
       }

      /// <summary>
      /// If WriteTo issued more than one Write, a single segment cannot describe the data, so
      /// default is returned. The counter is reset for the next capture.
      /// </summary>
      public ArraySegment<byte> ReleaseSegment()
      {
         if (this.writeCount > 1)
            this.segment = default;

         this.writeCount = 0;
         return this.segment;
      }

      public override void Write(byte[] buffer, int offset, int count)
      {
         this.writeCount++;
         // Records the caller's array and range without copying, replacing any segment recorded
         // before.
         this.segment = new ArraySegment<byte>(buffer, offset, count);
      }

      public override bool CanRead => false;

      public override bool CanWrite => true;

      public override bool CanSeek => false;

      public override long Length => throw new NotSupportedException();

      public override long Position
      {
         get => throw new NotSupportedException();
         set => throw new NotSupportedException();
      }

      public override int Read(byte[] buffer, int offset, int count)
      {
         throw new NotSupportedException();
      }

      public override long Seek(long offset, SeekOrigin origin)
      {
         throw new NotSupportedException();
      }

      public override void SetLength(long value)
      {
         throw new NotSupportedException();
      }

      public override void Flush()
      {
      }
   }

   /// <summary>
   /// Each thread has its own capture stream, created on first use, so concurrent callers do not
   /// overwrite each other's segment.
   /// </summary>
   [ThreadStatic]
   private static SegmentCaptureStream captureStream;

   private static SegmentCaptureStream CaptureStream => captureStream ??= new();

   public static ArraySegment<byte> GetBufferSegment(this MemoryStream stream)
   {
      if (stream.TryGetBuffer(out ArraySegment<byte> buffer))
         return buffer;

      SegmentCaptureStream capture = CaptureStream;
      stream.WriteTo(capture);
      return capture.ReleaseSegment();
   }
}
