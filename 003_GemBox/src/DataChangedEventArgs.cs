/*
 * Event data that carries a document input stream, load options, a label and an integer position.
 * All four are fixed at construction and exposed only through getters, so a handler sees exactly
 * what the raiser passed.
 */
using System;
using System.Diagnostics;
using System.Runtime.Versioning;

#nullable enable

internal sealed class DataChangedEventArgs : EventArgs
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string label;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int position;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LoadOptions2 source;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DocumentInputStream context;

	public DataChangedEventArgs(DocumentInputStream context, LoadOptions2 source, string label, int position)
	{
		this.context = context;
		this.source = source;
		this.label = label;
		this.position = position;
	}

	public int GetPosition()
	{
		return position;
	}

	public string GetLabel()
	{
		return label;
	}

	public LoadOptions2 GetSource()
	{
		return source;
	}

	public DocumentInputStream GetContext()
	{
		return context;
	}
}
