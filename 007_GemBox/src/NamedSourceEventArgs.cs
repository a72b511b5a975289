/*
 * Event data that pairs a TransferDirection with a name; both are fixed at construction and read
 * through GetSource and GetName.
 */
using System;
using System.Diagnostics;

sealed class NamedSourceEventArgs : EventArgs
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TransferDirection source;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string name;

	public NamedSourceEventArgs(TransferDirection source, string name)
	{
		this.source = source;
		this.name = name;
	}

	public TransferDirection GetSource() => source;

	public string GetName() => name;
}
