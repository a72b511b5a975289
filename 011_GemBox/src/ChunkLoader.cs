/*
 * Loads a buffer of unmanaged items from a chunk source, either just the first chunk through
 * LoadInitial or every chunk through LoadAll. LoadAll hands the buffer to its caller, and Dispose
 * releases the stages, both resources and any buffer still held.
 */
using System;
using System.Threading;

internal partial class ChunkLoader<T> : LoaderBase, IDisposable where T : unmanaged, IUnmanagedKey<T>
{
    public ChunkLoader(IChunkSource source) {
        this.source = source;
    }

    public ChunkBuffer<T> LoadAll(CancellationToken cancellationToken) {
        if (!IsComplete())
        {
            // The count rounds up so a partial last chunk is loaded: a length of 10 with chunkSize
            // 4 gives 2.5, so 3 chunks, indices 0 to 2.
            for (int chunkCount = (int)Math.Ceiling((double)((float)buffer.GetLength() / (float)chunkSize)), index = 0; index < chunkCount; index++)
            {
                cancellationToken.ThrowIfCancellationRequested();
                LoadChunk(index);
            }
        }
        ChunkBuffer<T> result = buffer;
        // Clearing the field gives the buffer to the caller, so Dispose will not dispose it.
        buffer = null;
        return result;
    }

    public override void LoadInitial() {
        LoadChunk(0);
        // Every stage is completed only after chunk 0 has loaded.
        foreach (ChunkStage stage in stages)
        {
            stage.Complete();
        }
    }

    public void Dispose() {
        if (stages != null) {
            foreach (ChunkStage stage in stages) {
                stage.Dispose();
            }
        }
        primaryResource?.Dispose();
        secondaryResource?.Dispose();
        buffer?.Dispose();
    }
    
    [Serializable]
    private sealed partial class SortKeys {
        static SortKeys()
        {
            Instance = new SortKeys();
        }
        public SortKeys()
        {
        }
        
        internal int ExtractPrimaryKey(ChunkHeader header) {
            return header.GetPrimaryEntry().GetPrimaryKey();
        }
        
        internal int ExtractSecondaryKey(ChunkHeader header) {
            return header.GetSecondaryEntry().GetSecondaryKey();
        }
    }
}
