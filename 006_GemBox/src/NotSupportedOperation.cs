/*
 * An InvalidOperationException subtype, so handlers for that base type also catch it.
 */
using System;

internal sealed class NotSupportedOperation : InvalidOperationException
{
    #region Constructors

    public NotSupportedOperation() { }

    public NotSupportedOperation(string message) : base(message) { }

    #endregion
}
