/*
 * Chains two DisposableResource sources so callers see one sequence: the end index mirrors the
 * current source's, and CanRelease advances it, moving to the second source once the first runs
 * out. A negative end index means nothing is left, the start index counts advances, and leaveOpen
 * decides whether sources are disposed when left or released.
 */
using System;
using System.Diagnostics;

internal sealed class ConcatenatedReader : DisposableResource
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool leaveOpen;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DisposableResource current;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DisposableResource next;

	public ConcatenatedReader(DisposableResource first, DisposableResource second, bool leaveOpen)
	{
		if (first == null)
		{
			throw new ArgumentNullException(ResourceStrings.GetString(-1865057119));
		}

		ArgumentValidator.EnsureNotNull(second, ResourceStrings.GetString(-1865057130));
		// A first source that already reports a negative end index is skipped, so only second is
		// used and next stays null.
		if (first.GetEndIndex() < 0)
		{
			this.current = second;
		}
		else
		{
			this.current = first;
			this.next = second;
		}

		base.SetEndIndex(this.current.GetEndIndex());
		this.leaveOpen = leaveOpen;
	}

	protected override void ReleaseResources()
	{
		if (this.current != null)
		{
			if (!this.leaveOpen)
			{
				this.current.Dispose();
			}

			this.current = null;
		}

		if (this.next != null)
		{
			if (!this.leaveOpen)
			{
				this.next.Dispose();
			}

			this.next = null;
		}
	}

	/// <summary>
	/// Counts the call and lets the current source advance; when it runs out and a second source is
	/// waiting, the first is disposed unless leaveOpen and the second's value is exposed. With
	/// nothing left, the end index becomes -1 and later calls return false without counting.
	/// </summary>
	public override bool CanRelease()
	{
		if (base.GetEndIndex() >= 0)
		{
			int index = base.GetStartIndex();
			base.SetStartIndex(index + 1);
			if (this.current.CanRelease())
			{
				base.SetEndIndex(this.current.GetEndIndex());
				return true;
			}

			if (this.next != null)
			{
				if (!this.leaveOpen)
				{
					this.current.Dispose();
				}

				this.current = this.next;
				this.next = null;
				base.SetEndIndex(this.current.GetEndIndex());
				return base.GetEndIndex() >= 0;
			}

			base.SetEndIndex(-1);
		}

		return false;
	}
}
