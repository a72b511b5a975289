/*
 * Loads a result chunk by chunk from a source and hands it to the caller. Start loads the first
 * chunk and prepares the chunks. Materialize loads every chunk if not yet loaded, checking
 * cancellation before each, then gives up the result.
 */
using System;
using System.Threading;

internal partial class ChunkedLoader<T> : ChunkedSourceBase, IDisposable where T : unmanaged, IUnmanagedValue<T>
{
    public ChunkedLoader(ChunkSource source)
    {
        this.source = source;
    }

    public ChunkResult<T> Materialize(CancellationToken cancellationToken)
    {
        if (!IsLoaded())
        {
            // Rounds up so a partial last chunk counts: length 10 with chunkSize 4 gives 3 chunks.
            int chunkCount = (int)Math.Ceiling((float)result.GetLength() / chunkSize);
            for (int index = 0; index < chunkCount; index++)
            {
                cancellationToken.ThrowIfCancellationRequested();
                LoadChunk(index);
            }
        }

        ChunkResult<T> materialized = result;
        // Clearing the field passes ownership to the caller, so Dispose won't dispose the returned
        // result.
        result = null;
        return materialized;
    }

    public override void Start()
    {
        LoadChunk(0);
        foreach (Chunk chunk in chunks)
        {
            chunk.Prepare();
        }
    }

    public void Dispose()
    {
        if (chunks != null)
        {
            foreach (Chunk chunk in chunks)
            {
                chunk.Dispose();
            }
        }

        (primaryBuffer as IDisposable)?.Dispose();
        (secondaryBuffer as IDisposable)?.Dispose();
        result?.Dispose();
    }
}
