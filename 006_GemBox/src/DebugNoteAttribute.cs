/*
 * Attaches a title and an optional note, null by default, to any code element. Because of
 * Conditional("DEBUG"), uses of the attribute are kept only in builds that define DEBUG.
 */
using System;
using System.Diagnostics;

[Conditional("DEBUG")]
[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
internal sealed class DebugNoteAttribute : Attribute
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string title;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string note;
	#region Constructors

	public DebugNoteAttribute(string title, string note = null)
	{
		this.title = title;
		this.note = note;
	}
	#endregion

	#region Methods

	public string GetTitle() =>
		this.title;

	public string GetNote() =>
		this.note;
	#endregion
}
