/*
 * Exception type. The parameterless constructor takes its message from StringTable; the others
 * pass a message, and optionally an inner exception, to Exception.
 */
using System;

[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
internal sealed class ProcessingException5 : Exception
{
    public ProcessingException5() : base(StringTable.GetLabel(-535147013)) { }

    public ProcessingException5(string s)
        : base(s)
    {
    }

    public ProcessingException5(string s, Exception throwable)
        : base(s, throwable)
    {
    }
}
