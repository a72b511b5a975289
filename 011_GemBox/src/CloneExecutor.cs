/*
 * Runs a per-channel transform by building an empty frame state shaped like the source and calling
 * ProcessItem for each source and result channel pair. Subclasses can hook in, in this order:
 * OnCloneCreated, then OnItemPairStart, ProcessItem and OnItemPairEnd per channel, then
 * OnCloneCompleted. CloneAndExecute returns the new frame. ExecuteAndAssign runs it, writes the
 * result back into the source and disposes the temporary frame. Channel counts must match between
 * the frames, or InvalidFrameException is thrown.
 */
using System;
using System.Diagnostics;

internal abstract partial class CloneExecutor<T> : ICloneExecutor<T>, IInPlaceExecutor<T>, IDisposable where T : unmanaged, IElement<T>
{
	protected CloneExecutor(FilterContext context, FrameState<T> source, FilterOptions options)
	{
		this.context = context;
		this.source = source;
		this.options = options;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected FrameState<T> SourceState
	{
		get
		{
			return this.source;
		}
	}

	protected FilterOptions GetOptions()
	{
		return this.options;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected FilterContext Context
	{
		get
		{
			return this.context;
		}
	}

	FrameState<T> ICloneExecutor<T>.CloneAndExecute()
	{
		// The clone has one channel per source channel, and the count is verified before any hook
		// runs.
		FrameState<T> frameState = this.CloneEmptyFrameState();
		this.CheckChannelCount(this.SourceState, frameState);
		this.OnCloneCreated(frameState);
		// The bound comes from the source, and the counts were just checked equal, so index i is
		// valid in both frames.
		for (int i = 0; i < this.SourceState.Channels.GetCount(); i++)
		{
			Channel<T> channel = this.SourceState.Channels[i];
			Channel<T> channel2 = frameState.Channels[i];
			this.OnItemPairStart(channel, channel2);
			this.ProcessItem(channel, channel2);
			this.OnItemPairEnd(channel, channel2);
		}
		this.OnCloneCompleted(frameState);
		return frameState;
	}

	void IInPlaceExecutor<T>.ExecuteAndAssign()
	{
		// Starts as null so that the finally block disposes only a frame that was actually
		// produced; if CloneAndExecute throws, there is nothing to dispose.
		FrameState<T> frameState = null;
		try
		{
			frameState = ((ICloneExecutor<T>)this).CloneAndExecute();
			// Checked again right before AssignFrom, so the source is never assigned from a frame
			// with a different channel count.
			this.CheckChannelCount(this.SourceState, frameState);
			this.SourceState.AssignFrom(frameState);
		}
		finally
		{
			// Runs whether assignment succeeds or throws, so the temporary frame is disposed on
			// every path.
			if (frameState != null)
			{
				((IDisposable)frameState).Dispose();
			}
		}
	}

	public void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
	}

	protected virtual void OnCloneCreated(FrameState<T> result)
	{
	}

	protected virtual void OnItemPairStart(Channel<T> src, Channel<T> result)
	{
	}

	protected virtual void OnItemPairEnd(Channel<T> src, Channel<T> result)
	{
	}

	protected virtual void OnCloneCompleted(FrameState<T> result)
	{
	}

	protected virtual void Dispose(bool disposing)
	{
	}

	private FrameState<T> CloneEmptyFrameState()
	{
		FrameState<T> frameState = this.SourceState;
		Dimensions dimensions = this.GetDimensions();
		Channel<T>[] array = new Channel<T>[frameState.Channels.GetCount()];
		for (int i = 0; i < array.Length; i++)
		{
			// Path type and fill mode come from the executor's dimensions rather than from the
			// source channel, but each channel keeps its own source channel's stops.
			array[i] = new Channel<T>(this.Context, dimensions.PathType(), dimensions.PathFillMode(), frameState.Channels[i].Points().Stops());
		}
		return new FrameState<T>(this.Context, frameState.Instructions().Stops(), array);
	}

	private void CheckChannelCount(FrameState<T> src, FrameState<T> result)
	{
		if (src.Channels.GetCount() != result.Channels.GetCount())
		{
			// The message uses the runtime type name, so the concrete subclass is named; for a
			// generic subclass such as KernelFilter<T>, Name yields KernelFilter`1.
			throw new InvalidFrameException("Transform of " + base.GetType().Name + " type has thrown an exception.");
		}
	}

	private readonly FilterContext context;

	private readonly FrameState<T> source;

	private readonly FilterOptions options;
}
