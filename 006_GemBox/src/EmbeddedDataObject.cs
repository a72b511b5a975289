/*
 * A ClientBase whose result bytes are set by the caller rather than computed. ComputeResult
 * records the incoming data as the initial data and returns the preset result. When no result has
 * been set, it returns a zero-filled buffer sized by the certificate's native signature length.
 * Both getters return clones, and SetResultData stores a clone, so callers cannot change the
 * stored result through either array.
 */
using System;
using System.Diagnostics.CodeAnalysis;

internal sealed class EmbeddedDataObject : ClientBase
{
	byte[] initialData;
	byte[] resultData;
	bool enabled = true;

	public EmbeddedDataObject(Certificate certificate)
		: base(certificate ?? throw new ArgumentNullException(ResourceStrings.GetString(-1864743300)))
	{ }

	public bool IsEnabled()
	{
		return enabled;
	}

	public void SetEnabled(bool value)
	{
		enabled = value;
	}

	public byte[] GetInitialData()
	{
		return (byte[])initialData?.Clone();
	}

	internal void SetInitialData(byte[] data)
	{
		// Unlike SetResultData, this stores the caller's array as is, without cloning.
		initialData = data;
	}

	public byte[] GetResultData()
	{
		return (byte[])resultData?.Clone();
	}

	public void SetResultData([DisallowNull] byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException(ResourceStrings.GetString(-1864743327));

		resultData = (byte[])data.Clone();
	}

	internal override bool HasNoResultData()
	{
		return resultData == null;
	}

	internal override bool IsEnabledCore()
	{
		return IsEnabled();
	}

	private protected override byte[] ComputeResult(byte[] data, string name, object state)
	{
		SetInitialData(data);
		// Each ComputeResult call overwrites the initial data. A `new byte[n]` is all zeros, so
		// without a preset result the caller gets n zero bytes.
		return resultData ?? new byte[Certificate.GetNativeHandle().GetSignatureLength(Certificate.GetHashCodeValue())];
	}
}
