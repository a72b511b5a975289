/*
 * Base for forward-reading objects: subclasses implement Advance and ReleaseResources, and may set
 * two integer codes that callers read through public getters. Dispose runs ReleaseResources at
 * most once.
 */
using System;
using System.Diagnostics;

internal abstract class DisposableBase : IDisposable
{
	public int GetPrimaryCode()
	{
		return this.primaryCode;
	}

	protected void SetPrimaryCode(int value)
	{
		this.primaryCode = value;
	}

	public int GetSecondaryCode()
	{
		return this.secondaryCode;
	}

	protected void SetSecondaryCode(int value)
	{
		this.secondaryCode = value;
	}

	protected void DisposeInternal(bool disposing)
	{
		// The flag makes repeat calls no-ops; with disposing false, resources are not released but
		// the object is still marked disposed.
		if (!this.disposed)
		{
			if (disposing)
			{
				this.ReleaseResources();
			}
			this.disposed = true;
		}
	}

	public void Dispose()
	{
		this.DisposeInternal(true);
		GC.SuppressFinalize(this);
	}

	protected abstract void ReleaseResources();

	public abstract bool Advance();

	protected DisposableBase()
	{
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool disposed;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int primaryCode;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int secondaryCode;
}
