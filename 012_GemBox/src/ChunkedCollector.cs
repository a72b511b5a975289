/*
 * Gathers results into a buffer of unmanaged keyed items, either fully through Collect or one
 * first step through Process, and releases workers and buffers on Dispose.
 */
using System;
using System.Runtime;
using System.Threading;

#nullable enable

internal class ChunkedCollector<T> : StreamStepBase, IDisposable where T : unmanaged, IChunkKey<T> {
    public ChunkedCollector(StoreSource readPng) {
        sdj = readPng;
    }

    public ResultBuffer<T> Collect(CancellationToken cancellationToken) {
        if (!achk()) {
            // Rounds up, so a gxn() of 10 with sdp of 4 gives 3 scans.
            int scansCount = (int)Math.Ceiling(sdo!.gxn() / (float)sdp);
            for (int i = 0; i < scansCount; i++) {
                cancellationToken.ThrowIfCancellationRequested();
                sds(i);
            }
        }

        ResultBuffer<T> scans = sdo!;
        // Clearing hands ownership to the caller, so Dispose no longer disposes the returned
        // buffer.
        sdo = null;

        return scans;
    }

    public override void Process() {
        sds(0);

        // Assumes sdk is already set; a null sdk throws here.
        foreach (ChunkWorker pipeChunk in sdk!)
            pipeChunk.ywv();
    }

    public void Dispose() {
        if (sdk != null)
            foreach (ChunkWorker chunk in sdk)
                chunk.Dispose();

        sdm?.Dispose();
        sdn?.Dispose();
        sdo?.Dispose();
    }
}
