/*
 * Runs a struct job over a range, either row by row or as block ranges, and splits the work across
 * tasks with Parallel.For when the area is large enough. The ExecutionSettings overloads resolve a
 * RegionInfo2 through RegionInfo2.bdlb and pass it on. The region's bdkz() sets roughly how many
 * pixels one task should cover, and bdky() caps the task count. When the count comes out as 1, the
 * job runs inline on the calling thread. Otherwise ChunkWorker or RectangleWorker take a copy of
 * the job, and each task index maps to one strip of the range.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal static partial class ArrayMarshal
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void ForEachPixel<T>( ExecutionSettings image,  Context type,  in T action)
        where T : struct, IJob
    {
        var targetDescription = RegionInfo2.bdlb(image);
        ForEachPixelBufferedInRegion(type, in targetDescription, in action);
    }

    public static void ForEachPixelBufferedInRegion<T>( Context type,  in RegionInfo2 targetDescription,  in T action)
        where T : struct, IJob
    {
        // Width and height go through Guard.ccmo before any of the range math below.
        ValidateSize(type);

        var top = type.bwbs();
        var bottom = type.bwbu();
        var width = type.bwbj();
        var height = type.bwbl();
        // The task count is the area divided by bdkz(), rounded up. Example: 1000 by 1000 with
        // bdkz() of 4096 gives 1 + 999999 / 4096 = 245, which a bdky() of 8 then caps to 8 tasks.
        var pixelsPerRow = GetChunkSize((long)width * height,
            targetDescription.bdkz());
        var maxTasksByRows = Math.Min(targetDescription.bdky(), pixelsPerRow);

        // Apply fast-pass when parallelization is disabled.
        if (maxTasksByRows == 1)
        {
            // Apply action.
            for ( int y = top; y < bottom; y++)
            {
                // Unsafe.AsRef calls the method on the caller's job itself, not on the defensive
                // copy the compiler makes when a method is called through an in reference, so any
                // state the job changes stays with it.
                Unsafe.AsRef(in action).__nb827a7f7bb4bfc17426bf26d( y);
            }

            return;
        }

        // Strip height is the full height divided by the task count, rounded up: with height 1000
        // and 8 tasks, each strip is 1 + 999 / 8 = 125 rows.
        var dividedHeight = GetChunkSize(type.bwbl(),
            maxTasksByRows);

        // Use parallel action.
        var options = new System.Threading.Tasks.ParallelOptions
                      {
                          MaxDegreeOfParallelism = maxTasksByRows,
                      };
        var parallelAction =
            new ChunkWorker<T>(top, bottom, dividedHeight, in action);
        // Task indices 0 to maxTasksByRows - 1 each run one strip; a task whose strip starts at or
        // past the end does nothing.
        System.Threading.Tasks.Parallel.For(0, maxTasksByRows, options, parallelAction.RunChunk);
    }

    public static void ForEachPixel<T, TBuffer>( ExecutionSettings image,  Context type,  in T action)
        where T : struct, ISpanWriter<TBuffer> where TBuffer : unmanaged
    {
        var targetDescription = RegionInfo2.bdlb(image);
        ForEachPixelBufferedInRegion<T, TBuffer>(type, in targetDescription, in action);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void ForEachSpan<T>( ExecutionSettings image,  Context type,  in T action)
        where T : struct, IBlockWriter
    {
        var targetDescription = RegionInfo2.bdlb(image);
        ForEachSpanBufferedInRegion(type, in targetDescription, in action);
    }

    public static void ForEachSpanBufferedInRegion<T>( Context type,  in RegionInfo2 targetDescription,  in T action)
        where T : struct, IBlockWriter
    {
        ValidateSize(type);

        var left = type.bwbs();
        var right = type.bwbu();
        var width = type.bwbj();
        var height = type.bwbl();
        var pixelsPerRow = GetChunkSize((long)width * (long)height,
            targetDescription.bdkz());
        var maxTasksByColumns = Math.Min(targetDescription.bdky(), pixelsPerRow);

        // Apply fast-pass when parallelization is disabled.
        if (maxTasksByColumns == 1)
        {
            // Apply action.
            var section = new BlockRange(left, right);
            // In the sequential case, the whole range from bwbs() to bwbu() goes to the job as a
            // single BlockRange.
            Unsafe.AsRef(in action).ApplyStyle( in section);
            return;
        }

        // Same rounded-up split as the row version, also taken from bwbl().
        var divisedWidth = GetChunkSize(type.bwbl(),
            maxTasksByColumns);

        // Use parallel action.
        var options = new System.Threading.Tasks.ParallelOptions
                      {
                          MaxDegreeOfParallelism = maxTasksByColumns,
                      };
        var parallelAction =
            new RectangleWorker<T>(left, right, divisedWidth, in action);
        System.Threading.Tasks.Parallel.For(0, maxTasksByColumns, options, parallelAction.RunRows);
    }

    public static void ForEachSpan<T, TBuffer>( ExecutionSettings image,  Context type,  in T action)
        where T : struct, ISpanFiller<TBuffer> where TBuffer : unmanaged
    {
        var targetDescription = RegionInfo2.bdlb(image);
        ForEachSpanBufferedInRegion<T, TBuffer>(type, in targetDescription, in action);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static int GetChunkSize( long numberOfPixels,  int processorCount)
    {
        // Rounded-up division written as 1 + (n - 1) / d and clamped to int.MaxValue. For example,
        // 10 over 4 gives 3. An area of 0 gives 1 + (-1 / 4) = 1, because integer division
        // truncates toward zero, so an empty area still yields one task.
        return (int)Math.Min(1 + ((numberOfPixels - 1) / processorCount), int.MaxValue);
    }

    private static void ValidateSize( Context type)
    {
        Guard.ccmo(type.bwbj(), 0, ResourceStrings.GetString(-1865252532));
        Guard.ccmo(type.bwbl(), 0, ResourceStrings.GetString(-1865252442));
    }

    private readonly struct ChunkWorker<T>
        where T : struct, IJob
    {
        #region Constructor

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ChunkWorker( int top,  int bottom,  int stepHeight,  in T action)
        {
            rangeStart = top;
            rangeEnd = bottom;
            step = stepHeight;
            // The job is copied into the worker here, so changes the job makes inside tasks do not
            // reach the caller's instance.
            job = action;
        }

        #endregion

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int rangeStart;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int rangeEnd;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int step;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T job;

        // Methods
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public  void RunChunk( int taskIndex)
        {
            // The task index selects a strip of step rows after rangeStart: with 125-row strips,
            // task 3 starts at rangeStart + 375. A start at or past rangeEnd means this task has
            // no work.
            var start = rangeStart + (taskIndex * step);
            if (start >= rangeEnd)
            {
                return;
            }

            // The last strip is clipped to rangeEnd, so it may be shorter than step.
            var end = Math.Min(start + step, rangeEnd);
            for ( int x = start; x < end; x++)
            {
                Unsafe.AsRef(in job).__nb827a7f7bb4bfc17426bf26d( x);
            }
        }
    }

    private readonly struct RectangleWorker<T>
        where T : struct, IBlockWriter
    {
        #region Constructor

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public RectangleWorker( int left,  int right,  int stepWidth,  in T action)
        {
            rangeStart = left;
            rangeEnd = right;
            step = stepWidth;
            job = action;
        }

        #endregion

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int rangeStart;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int rangeEnd;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int step;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T job;

        // Methods
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public  void RunRows( int taskIndex)
        {
            var start = rangeStart + (taskIndex * step);
            if (start >= rangeEnd)
            {
                return;
            }

            var end = Math.Min(start + step, rangeEnd);
            // Each task hands its whole strip to the job as one BlockRange instead of index by
            // index.
            BlockRange section = new BlockRange(start, end);
            Unsafe.AsRef(in job).ApplyStyle( in section);
        }
    }
}
