/*
 * Disposable wrapper around an inner Disposable; disposing the handle disposes the inner object,
 * while subclasses define Release.
 */
using System;

internal abstract class ResourceHandleBase : IDisposable
{
	private readonly Disposable inner;

	public abstract void Release();

	internal ResourceHandleBase(Disposable inner)
	{
		this.inner = inner;
	}

	public Disposable GetInner() => inner;

	protected virtual void Dispose(bool disposing)
	{
		if (disposing)
			GetInner().Dispose();
	}

	public void Dispose()
	{
		Dispose(true);
	}
}
