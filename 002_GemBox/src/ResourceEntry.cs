using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
internal sealed class ResourceEntry
{
	private global::System.Int32 index;
	private global::System.Boolean flagged;
	public ResourceEntry()
	{
	}
	public global::System.Int32 GetIndex()
	{
		return this.index;
	}
	public void SetIndex(global::System.Int32 a)
	{
		this.index = a;
	}
	public global::System.Boolean IsFlagged()
	{
		return this.flagged;
	}
	public void SetFlagged(global::System.Boolean a)
	{
		this.flagged = a;
	}
}
