/*
 * Wraps one reader as an enumerator: MoveNext advances it with NextAttribute, Current wraps it in
 * a new SequenceItem, and both Dispose and Reset call ReturnToElement.
 */
using global::System.Collections.Generic;
using global::System.Diagnostics;

internal struct CertEnumerator : IEnumerator<SequenceItem>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly XmlNodeReader value;

    internal CertEnumerator(XmlNodeReader value)
    {
        this.value = value;
    }

    public SequenceItem Current => new SequenceItem(this.value);

    public bool MoveNext() => this.value.NextAttribute();

    /// <summary>
    /// Disposing does not release the reader; it only calls ReturnToElement, the same as Reset.
    /// </summary>
    public void Dispose() => this.value.ReturnToElement();

    public void Reset() => this.value.ReturnToElement();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    object global::System.Collections.IEnumerator.Current => this.Current;
}
