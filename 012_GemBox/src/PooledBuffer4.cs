/*
 * Rents a byte array from the shared ArrayPool and exposes it as a Memory and a Span of T sliced
 * to the requested element count; Dispose returns the array. As a ref struct it cannot be boxed or
 * stored in a class field.
 */
using System;
using System.Buffers;
using System.Diagnostics;
using System.Runtime.CompilerServices;

ref struct PooledBuffer4<T> where T : unmanaged
{
   #region Methods

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private int count;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly byte[] buffer;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly Span<T> span;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private bool isDisposed;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly Memory<T> memory;

   public PooledBuffer4(int length)
   {
      Guard.NotBelow(length, 0, StringResources.GetString(1104335224));

      int elementSize = Unsafe.SizeOf<T>();
      // The rented array can be longer than length × size of T, e.g. 10 ints need 40 bytes even if
      // a larger array comes back; slicing to count keeps the view at the requested length. The
      // product uses int arithmetic.
      int byteCount = length * elementSize;

      buffer = ArrayPool<byte>.Shared.Rent(byteCount);
      count = length;

      var manager = new CastMemoryManager<T>((Memory<byte>)buffer);
      memory = manager.Memory.Slice(0, count);
      span = memory.Span;
      isDisposed = false;
   }

   public readonly Memory<T> GetMemory() => memory;

   public Span<T> GetSpan()
   {
      // Only a default-constructed instance has a null buffer here.
      if (buffer == null)
         ThrowDisposed();

      return span;
   }

   public void Dispose()
   {
      // The flag stops a second Dispose on this instance from returning the array twice. The array
      // is returned without clearing, so its data remains for the next renter.
      if (isDisposed)
         return;

      ArrayPool<byte>.Shared.Return(buffer, false);
      count = 0;
      isDisposed = true;
   }

   [MethodImpl(MethodImplOptions.NoInlining)]
   private static void ThrowDisposed() => throw new ObjectDisposedException(StringResources.GetString(1104335215));

   #endregion
}
