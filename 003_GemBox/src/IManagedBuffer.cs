/*
 * A memory owner of struct elements that also hands out a raw pointer and its length; using the
 * pointer requires unsafe code.
 */
using System;
using System.Buffers;

internal interface IManagedBuffer<T> : IMemoryOwner<T>, IDisposable where T : struct
{
    unsafe void* GetPointer();
    int GetLength();
}
