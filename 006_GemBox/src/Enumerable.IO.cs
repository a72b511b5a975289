/*
 * Wraps a DisposableResource whose end index is already set and steps it a fixed number of times:
 * each successful CanRelease advances the start index and copies the source's end index until the
 * start index reaches count.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

internal sealed class CountedEnumerator : DisposableResource
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool leaveOpen;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DisposableResource source;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int count;

	public CountedEnumerator(DisposableResource source, bool leaveOpen, int count)
	{
		if (source == null)
		{
			throw new ArgumentNullException("source");
		}
		if (count <= 0)
		{
			throw new ArgumentOutOfRangeException("streamCount", "Stream count must be greater than zero.");
		}
		if (source.GetEndIndex() < 0)
		{
			throw new ArgumentException("Enumerable is not enumerated.", "source");
		}
		this.SetEndIndex(source.GetEndIndex());
		this.source = source;
		this.leaveOpen = leaveOpen;
		this.count = count;
	}

	/// <summary>
	/// Disposes the source only when leaveOpen is false; the reference is dropped either way, so a
	/// second release does nothing.
	/// </summary>
	protected override void ReleaseResources()
	{
		if (this.source != null)
		{
			if (!this.leaveOpen)
			{
				this.source.Dispose();
			}
			this.source = null;
		}
	}

	public override bool CanRelease()
	{
		if (this.GetEndIndex() >= 0)
		{
			if (!this.source.CanRelease())
			{
				HeaderCodec2.ThrowEndOfStream();
			}
			int index = this.GetStartIndex();
			this.SetStartIndex(index + 1);
			if (this.GetStartIndex() < this.count)
			{
				this.SetEndIndex(this.source.GetEndIndex());
				return true;
			}
			// An end index of -1 marks the wrapper exhausted, so later calls return false without
			// touching the source.
			this.SetEndIndex(-1);
		}
		return false;
	}
}
