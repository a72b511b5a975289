/*
 * Ties a set of scoped objects to a host for a limited span: construction makes this scope the
 * host's current scope, Attach records each item and points it at the scope, and Dispose undoes
 * both.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class AttachmentScope : IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ScopeHost host;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly List<ScopedObject> attached = new List<ScopedObject>();

	public AttachmentScope(ScopeHost host)
	{
		this.host = host;
		this.host.CurrentScope = this;
	}

	public void Attach(ScopedObject item)
	{
		attached.Add(item);
		item.SetScope(this);
	}

	public void Dispose()
	{
		// Clearing the host reference makes any later Dispose call do nothing.
		if (host == null)
			return;

		host.CurrentScope = null;
		host = null;

		foreach (ScopedObject item in attached)
		{
			item.SetOwner(null);
			item.SetScope(null);
		}

		attached.Clear();
	}
}
