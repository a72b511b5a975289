using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class InvalidTableException : InvalidRecordException
{
[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
private readonly string label;
public InvalidTableException(string message, string label) : base(message)
{
this.label = label;
}
public string GetLabel()
{
return label;
}
}
