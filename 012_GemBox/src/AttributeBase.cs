/*
 * Abstract attribute base that keeps the single string passed by a subclass constructor and
 * returns it unchanged from GetLabel.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal abstract class AttributeBase : Attribute
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string _additionalInfo;

    protected AttributeBase(string message)
    {
        _additionalInfo = message;
    }

    public string GetLabel() => _additionalInfo;
}
