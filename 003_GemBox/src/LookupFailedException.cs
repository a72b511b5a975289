// Thrown when a lookup by id or name finds no entry (CryptoAlgorithmInfo, Descriptor, LookupEntry); the callers give the message.
using System;

internal sealed class LookupFailedException : Exception
{
	public LookupFailedException(string message) : base(message)
	{
	}
}
