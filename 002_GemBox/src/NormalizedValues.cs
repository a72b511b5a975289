/*
 * Wraps a float array of components. The array is either taken as given or built by scaling 16-bit
 * or 8-bit integers into the range 0 to 1. Two instances compare equal element by element.
 */
using System;
using System.Diagnostics;

internal readonly struct NormalizedValues : IEquatable<NormalizedValues>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float[] components;
	
	public NormalizedValues(float[] components) 
	{
		this.components = components ?? throw new ArgumentNullException(ResourceStrings.ResolveString(1898408637));
	}

	public NormalizedValues(ushort[] values)
	{
		Guard2.RequireNotNull(values, ResourceStrings.ResolveString(1898411852));
		this.components = new float[values.Length];
		for (int index = 0; index < values.Length; index++)
		{
			// Dividing by 65535 maps the full ushort range onto 0..1. For example, 65535 becomes
			// 1.0 and 0 becomes 0.0.
			this.GetComponents()[index] = values[index] / 65535f;
		}
	}

	public NormalizedValues(byte[] values)
	{
		Guard2.RequireNotNull(values, ResourceStrings.ResolveString(1898411852));
		this.components = new float[values.Length];
		for (int index = 0; index < values.Length; index++)
		{
			// Dividing by 255 maps bytes onto 0..1. For example, 128 becomes 128/255, about 0.502.
			this.GetComponents()[index] = values[index] / 255f;
		}
	}

	public float[] GetComponents()
	{
		return this.components;
	}

	public bool Equals(NormalizedValues other)
	{
		// The same array reference short-circuits to true. This includes two default instances
		// whose arrays are both null.
		if (this.GetComponents() == other.GetComponents())
			return true;
		
		// AsSpan on a null array gives an empty span, so a default instance compares equal to one
		// holding an empty array.
		return this.GetComponents().AsSpan().SequenceEqual((ReadOnlySpan<float>)other.GetComponents());
	}
}
