/*
 * Sealed internal exception with the usual three constructors, left out of code coverage and
 * stepped over by the debugger.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal sealed class ProcessingException3 : Exception
{
    /// <summary>
    /// The default message is looked up through StringResources.GetString using a fixed numeric
    /// key.
    /// </summary>
    public ProcessingException3() : base(StringResources.GetString(1104238471)) { }
    public ProcessingException3(string message) : base(message) { }
    public ProcessingException3(string message, Exception innerException) : base(message, innerException) { }
}
