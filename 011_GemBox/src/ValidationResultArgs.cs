/*
 * Event data that pairs a PdfString with an EncryptionDictionary and records the outcome of a
 * password check. Validate can be called repeatedly, and each call overwrites the stored result.
 */
using System;
using System.Diagnostics;

internal sealed class ValidationResultArgs : EventArgs
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfString context;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly EncryptionDictionary host;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private fkq result;

    internal ValidationResultArgs(PdfString context, EncryptionDictionary host)
    {
        this.context = context;
        this.host = host;
    }

    internal PdfString GetContext() => context;
    public EncryptionDictionary GetHost() => host;
    internal fkq GetResult() => result;
    private void SetResult(fkq value) => result = value;
    public bool Validate(string password)
    {
        // A null password throws only when the host is an EncryptionHandler; any other host stores
        // the default result without authenticating.
        SetResult(GetHost() is EncryptionHandler handler ? handler.Authenticate(password ?? throw new ArgumentNullException(StringTable.bvwc(-1061134811)), GetContext()) : default);
        // True only for fkq.Correct.
        return GetResult() == fkq.Correct;
    }
}
