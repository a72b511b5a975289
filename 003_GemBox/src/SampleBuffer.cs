/*
 * Holds a float sample array, built directly or by scaling 16-bit or 8-bit integers into the range
 * 0..1, and compares buffers element by element.
 */
using System;
using System.Buffers;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Diagnostics;

internal readonly struct SampleBuffer
	: IEquatable<SampleBuffer>
{
	public SampleBuffer(float[] a) 
	{
		// The float array is kept by reference, not copied.
		this.samples = (a ?? 
			throw new ArgumentNullException(StringTable.GetLabel(-535577549)));
	}
	public SampleBuffer(ushort[] a) 
	{
		Guard.NotNull<ushort[]>(a, StringTable.GetLabel(-535577662));
		this.samples = new float[a.Length];
		for (int i = 0; i < a.Length; i++)
		{
			// Divides by 65535, so 65535 becomes 1.0 and 0 stays 0.
			this.GetSamples()[i] = a[i] / 65535f;
		}
	}
	public SampleBuffer(byte[] a) 
	{
		Guard.NotNull<byte[]>(a, StringTable.GetLabel(-535577662));
		this.samples = new float[a.Length];
		for (int i = 0; i < a.Length; i++)
		{
			// Divides by 255, so 51 becomes 0.2.
			this.GetSamples()[i] = a[i] / 255f;
		}
	}
	public float[] GetSamples() 
	{
		return this.samples;
	}
	public bool Equals(SampleBuffer a) 
	{
		return this.GetSamples() == a.GetSamples() || MemoryExtensions.SequenceEqual<float>(MemoryExtensions.AsSpan<float>(this.GetSamples()), a.GetSamples());
	}
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float[] samples;
}
