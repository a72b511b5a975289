/*
 * Acts as a signing client that returns stored bytes as its produced data. When the base class
 * calls ProduceData, the incoming bytes are kept as the original data. The result is the processed
 * data, or a zero-filled buffer sized by the default provider for the default algorithm if no
 * processed data was set. Getters return copies, and SetProcessedData stores a copy of its
 * argument.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

internal sealed class ImageSource3 : SigningClientBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte[] originalData;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte[] processedData;

	private bool enabled = true;

	public ImageSource3(CertificateRef certificate)
		: base(certificate ?? throw new ArgumentNullException(StringTable.GetLabel(-535538576)))
	{
	}

	public bool GetEnabled()
	{
		return enabled;
	}

	public void SetEnabled(bool value)
	{
		enabled = value;
	}

	public byte[] GetOriginalData()
	{
		return (byte[])originalData?.Clone();
	}

	internal void SetOriginalData(byte[] data)
	{
		originalData = data;
	}

	public byte[] GetProcessedData()
	{
		return (byte[])processedData?.Clone();
	}

	public void SetProcessedData([DisallowNull] byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException(StringTable.GetLabel(-535538581));

		processedData = (byte[])data.Clone();
	}

	internal override bool IsProcessedDataNull()
	{
		return processedData == null;
	}

	internal override bool IsEnabledFlag()
	{
		return GetEnabled();
	}

	private protected override byte[] ProduceData(byte[] data, string name, object state)
	{
		SetOriginalData(data);
		// Until SetProcessedData is called, every call returns a new all-zero array of the
		// signature size.
		return processedData ?? new byte[SignatureDefaults.GetProvider().GetSignatureSize(SignatureDefaults.GetAlgorithm())];
	}
}
