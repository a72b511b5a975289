/*
 * Immutable holder that captures a certificate source, a crypto provider, a name, a value and a
 * timestamp at construction and returns each one through a getter. Nothing is validated, so null
 * arguments are stored as given.
 */
using System;

internal sealed class CallContext
{
	private readonly ICertificateSource definition;
	private readonly CryptoProvider runtime;
	private readonly string name;
	private readonly object value;
	private readonly DateTime timestamp;

	public CallContext(ICertificateSource definition, CryptoProvider runtime, string name, object value, DateTime timestamp)
	{
		this.definition = definition;
		this.runtime = runtime;
		this.name = name;
		this.value = value;
		this.timestamp = timestamp;
	}

	public ICertificateSource GetDefinition() => definition;

	public CryptoProvider GetRuntime() => runtime;

	public string GetName() => name;

	public object GetValue() => value;

	public DateTime GetTimestamp() => timestamp;
}
