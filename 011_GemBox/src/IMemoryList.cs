/*
 * A read-only list of Memory<T> chunks of structs, with length queries returning int and long, an
 * emptiness test and a chunk enumerator.
 */
using System;
using System.Collections.Generic;

internal interface IMemoryList<T> : IReadOnlyList<Memory<T>> where T : struct
{
    int Length();

    long TotalLength();

    bool IsEmpty();

    ChunkEnumerator<T> GetBuffer();
}
