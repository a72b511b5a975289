/*
 * Signer that reports its sub-filter and estimated signature length, and signs a data stream into
 * bytes.
 */
using System.IO;

internal interface ISigner2
{
    string GetSubFilter();

    int EstimatedSignatureLength { get; }

    byte[] Sign(Stream data);
}
