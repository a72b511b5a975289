/*
 * Wraps one Disposable and disposes it when Dispose() is called; derived classes implement Write
 * and may extend Dispose(bool).
 */
using System;
using System.Diagnostics;
internal abstract class ResourceHolder : IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Disposable resource;

	public abstract void Write();

	internal ResourceHolder(Disposable a)
	{
		resource = a;
	}

	public Disposable GetResource()
	{
		return resource;
	}

	protected virtual void Dispose(bool a)
	{
		// Only the true path disposes the resource, and no finalizer here ever passes false.
		if (a)
		{
			GetResource().Dispose();
		}
	}

	public void Dispose()
	{
		Dispose(true);
	}
}
