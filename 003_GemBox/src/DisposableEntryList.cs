/*
 * Abstract disposable list of ContextSource2 entries. Every public member first checks the
 * disposed flag and then calls a matching protected abstract member, so subclasses supply the
 * storage and never see calls after disposal. Dispose runs the subclass cleanup once, and after
 * that every accessor, including enumeration and the indexer, throws ObjectDisposedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal abstract class DisposableEntryList : IDisposable, IEnumerable<ContextSource2>, IEnumerable
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool disposed;

	public void Dispose()
	{
		if (disposed)
		{
			return;
		}
		// Cleanup is called with true and finalization is then suppressed. No finalizer is shown
		// here that would call it with false.
		__nddda35425d93136445f748a1(true);
		GC.SuppressFinalize(this);
		disposed = true;
	}

	public IEnumerator<ContextSource2> GetEnumerator()
	{
		// The check runs when the enumerator is requested. An enumerator obtained before Dispose
		// is not checked by this class.
		EnsureNotDisposed();
		return GetEnumeratorCore();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	public abstract int CountItems();

	protected abstract ContextSource2 GetCurrent();

	public abstract int IndexOfItem(ContextSource2 item);

	public abstract void __na1439f75b5bcc223840baed9(int index);

	public abstract bool RemoveItem(ContextSource2 item);

	public abstract void MoveItem(int fromIndex, int toIndex);

	protected abstract void __nddda35425d93136445f748a1(bool disposing);

	protected abstract IEnumerator<ContextSource2> GetEnumeratorCore();

	protected abstract ContextSource2 GetEntry(int index);

	protected abstract ContextSource2 SetEntry(int index, ContextSource2 item);

	protected abstract ContextSource2 AddEntry(ContextSource2 item);

	protected abstract EncoderHost GetSpan(int index);

	protected abstract EncoderHost GetSpanAt(int index);

	protected abstract ContextSource2 __n77497e063b2a464f2b974987();

	protected abstract ContextSource2 __n77497e063b2a464f2b974987(ColorValue3 color);

	protected DisposableEntryList()
	{
	}

	public ContextSource2 GetCurrentItem()
	{
		EnsureNotDisposed();
		return GetCurrent();
	}

	[System.Runtime.CompilerServices.IndexerName("Entry")]
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public ContextSource2 this[int index]
	{
		get
		{
			EnsureNotDisposed();
			return GetEntry(index);
		}
	}

	public ContextSource2 SetItemAt(int index, ContextSource2 item)
	{
		EnsureNotDisposed();
		return SetEntry(index, item);
	}

	public ContextSource2 AddItem(ContextSource2 item)
	{
		EnsureNotDisposed();
		return AddEntry(item);
	}

	public EncoderHost GetItemSpan(int index)
	{
		EnsureNotDisposed();
		return GetSpan(index);
	}

	public EncoderHost GetItemSpanAt(int index)
	{
		EnsureNotDisposed();
		return GetSpanAt(index);
	}

	public ContextSource2 CreateItem()
	{
		EnsureNotDisposed();
		return __n77497e063b2a464f2b974987();
	}

	public ContextSource2 CreateItem(ColorValue3 color)
	{
		EnsureNotDisposed();
		return __n77497e063b2a464f2b974987(color);
	}

	/// <summary>
	/// Guard called at the start of every public accessor.
	/// </summary>
	protected void EnsureNotDisposed()
	{
		if (disposed)
		{
			// GetType reports the runtime subclass, so the exception names the concrete type.
			ThrowDisposed(base.GetType());
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private static void ThrowDisposed(Type type)
	{
		throw new ObjectDisposedException(type.Name);
	}
}
