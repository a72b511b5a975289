/*
 * A signed document whose only step is handing its raw byte array to the base.
 */
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Diagnostics.Tracing;

internal sealed class BinaryBlob : SignedDocument
{
    internal BinaryBlob(byte[] data) : base(data)
    {
    }
}
