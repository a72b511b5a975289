/*
 * Event data carrying a name, a LoadOptions2 key and a ColumnDefinition value, all set at
 * construction. CreateWrapper makes a new DocumentStream around the value on every call.
 */
using System;
using System.Diagnostics;

internal sealed class ResourceEventArgs : EventArgs
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LoadOptions2 key;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ColumnDefinition value;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private String name;

	public ResourceEventArgs(String name, LoadOptions2 key, ColumnDefinition value)
	{
		this.name = name;
		this.key = key;
		this.value = value;
	}

	public LoadOptions2 GetKey() => this.key;

	public ColumnDefinition GetValue() => this.value;

	public DocumentStream CreateWrapper() => new DocumentStream(this.value);

	public String GetName() => this.name;
}
