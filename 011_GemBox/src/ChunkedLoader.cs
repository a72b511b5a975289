/// <summary>
/// Loads a chunk set of unmanaged items chunk by chunk, either all at once through LoadAll, or
/// through StartLoading, which loads the first chunk and starts every chunk. Dispose releases the
/// chunks, two held resources and any set not yet handed out.
/// </summary>
internal class ChunkedLoader<T> : LoaderBase, System.IDisposable where T : unmanaged, IChunkItem<T> {
    public ChunkedLoader(PageSource pageSource) {
        source = pageSource;
    }

    public ChunkSet<T> LoadAll(System.Threading.CancellationToken cancellationToken) {
        if (!IsLoaded()) {
            // Rounds up so a partial last chunk is loaded too; for example, 10 items with
            // chunkSize 4 give 3 chunks.
            int num = (int)System.Math.Ceiling((float)chunkSet.GetCount() / (float)chunkSize);
            for (int i = 0; i < num; ++i) {
                cancellationToken.ThrowIfCancellationRequested();
                LoadChunk(i);
            }
        }

        ChunkSet<T> result = chunkSet;
        // Clearing the field passes ownership to the caller, so Dispose will not dispose the
        // returned set.
        chunkSet = null;
        return result;
    }

    public override void StartLoading() {
        LoadChunk(0);
        foreach (Chunk chunk in base.chunks) {
            chunk.Start();
        }
    }

    public void Dispose() {
        if (base.chunks != null) {
            foreach (Chunk chunk in base.chunks) {
                chunk.Dispose();
            }
        }

        ((System.IDisposable)firstResource)?.Dispose();
        ((System.IDisposable)secondResource)?.Dispose();
        chunkSet?.Dispose();
    }

    private sealed class ChunkSelectors {
        internal int SelectPrimaryCount(Record record) {
            return record.GetPrimary().GetPrimaryCount();
        }

        internal int SelectSecondaryCount(Record record) {
            return record.GetSecondary().GetSecondaryCount();
        }
    }
}
