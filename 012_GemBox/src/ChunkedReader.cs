/*
 * Builds a result batch chunk by chunk from a source given at construction. Execute runs chunk 0
 * and then each worker. TakeResult runs the chunk indices when gdv() is false, then hands the
 * batch to the caller.
 */
using System;
using System.Threading;

internal partial class ChunkedReader<T0> : BatchJob, IDisposable where T0 : unmanaged, IRecord<T0>
{
    public ChunkedReader(PageSource source)
    {
        this.source = source;
    }

    public ResultBatch<T0> TakeResult(CancellationToken cancellationToken)
    {
        if (!this.gdv())
        {
            // The count rounds up so a partial last chunk still runs: 10 over a chunkSize of 4
            // gives 3.
            int chunkCount = (int)Math.Ceiling((float)this.result.iab() / (float)this.chunkSize);

            for (int i = 0; i < chunkCount; i++)
            {
                cancellationToken.ThrowIfCancellationRequested();
                this.acsr(i);
            }
        }

        ResultBatch<T0> result = this.result;
        // Clearing the field passes ownership to the caller, so Dispose will not dispose the
        // returned batch.
        this.result = null;
        return result;
    }

    public override void Execute()
    {
        this.acsr(0);

        foreach (ChunkWorker item in this.workers)
        {
            item.yhz();
        }
    }

    // Disposing
    public void Dispose()
    {
        // Null checks let Dispose run on a reader with no workers or buffers, or whose result was
        // already taken.
        if (this.workers != null)
        {
            foreach (ChunkWorker item in this.workers)
            {
                item.Dispose();
            }
        }

        this.leftBuffer?.Dispose();
        this.rightBuffer?.Dispose();
        this.result?.Dispose();
    }
}
