/*
 * Attribute for fields that records two code page names, one as given and one for .NET. GetName
 * returns the first and GetDescription returns the second.
 */
using System;
using System.Diagnostics;

[AttributeUsage(AttributeTargets.Field)]
internal sealed class FieldLabelAttribute : Attribute
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string _codePageName;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string _dotNetCodePageName;

	public FieldLabelAttribute(string codePageName, string dotNetCodePageName)
	{
		this._codePageName = codePageName;
		this._dotNetCodePageName = dotNetCodePageName;
	}

	public string GetName() => this._codePageName;

	public string GetDescription() => this._dotNetCodePageName;
}
