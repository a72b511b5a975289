using System;
using System.Diagnostics;

/// <summary>
/// Represents an Excel sampled curve.
/// </summary>
internal sealed class SampledCurve2 : WrappedKeyBase, System.IEquatable<SampledCurve2>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float[] samples;

    /// <summary>
    /// Initializes a new instance of the <see cref="SampledCurve2"/> class.
    /// </summary>
    /// <param name="samples">The sample values.</param>
    public SampledCurve2(float[] samples) : base(CurveKind.SampledCurve)
    {
	    // Null and empty arrays are rejected; the array is kept, not copied, so callers must not
	    // change it.
	    Guard.NotNull<float[]>(samples, StringTable.GetLabel(-535575280));
	    Guard.IsTrue(samples.Length != 0, StringTable.GetLabel(-535575280), StringTable.GetLabel(-535575293));
	    this.samples = samples;
    }

    /// <summary>
    /// Gets the values of all sample/value pairs.
    /// </summary>
    public float[] GetSamples()
    {
		return samples;
    }

    public override bool Equals(WrappedKeyBase other)
    {
	    if (base.Equals(other))
        {
		    if (other is SampledCurve2 curve)
		    {
				// Equal only if the base comparison passes and all samples match in order.
				return System.MemoryExtensions.SequenceEqual<float>(System.MemoryExtensions.AsSpan<float>(GetSamples()), curve.GetSamples());
            }
        }

        return false;
    }
	
	public bool Equals(SampledCurve2 other)
    {
		return Equals((WrappedKeyBase)other);
    }
}
