/*
 * A document exception that also carries the name of the target it concerns, returned by
 * GetTargetName.
 */
using System.Diagnostics;

internal sealed class TargetReference : DocumentException
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string targetName;

    public TargetReference(string message, string targetName)
        : base(message)
    {
        this.targetName = targetName;
    }
    public string GetTargetName() => targetName;
}
