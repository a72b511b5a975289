/*
 * Holds samples as floats, converting 16-bit and 8-bit inputs to the 0..1 range; equality compares
 * contents.
 */
using System;
using System.Diagnostics;

#region NormalizedSamples

internal readonly struct NormalizedSamples : IEquatable<NormalizedSamples>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float[] values;

	public NormalizedSamples(float[] values)
	{
		// A null array is rejected, so instances built this way always hold an array.
		this.values = values ?? throw new ArgumentNullException(StringResources.GetString(1104305268));
	}

	public NormalizedSamples(ushort[] samples)
	{
		Guard.hnr(samples, StringResources.GetString(1104298245));
		values = new float[samples.Length];
		// Divides by 65535, so 65535 maps to 1.0 and 32768 to about 0.5; the byte constructor
		// below divides by 255 instead.
		for (int i = 0; i < samples.Length; i++)
			GetValues()[i] = samples[i] / 65535f;
	}

	public NormalizedSamples(byte[] samples)
	{
		Guard.hnr(samples, StringResources.GetString(1104298245));
		values = new float[samples.Length];
		for (int i = 0; i < samples.Length; i++)
			GetValues()[i] = samples[i] / 255f;
	}

	public float[] GetValues()
	{
		return values;
	}

	public bool Equals(NormalizedSamples other)
	{
		// The same array instance is equal without a scan; otherwise elements are compared in
		// order.
		if (GetValues() == other.GetValues())
			return true;

		return GetValues().AsSpan().SequenceEqual(other.GetValues());
	}
}

#endregion
