/*
 * Holds an ICC curve tag as float samples plus a CurveKind given to ElementBase. Every constructor
 * funnels into the (values, kind) one, which swaps null for an empty array, so samples is never
 * null. Equality needs the base comparison plus equal samples in order, and hashing mixes ihc()
 * with each sample to match.
 */
using System;
using System.Diagnostics;

internal sealed class ToneCurve : ElementBase, IEquatable<ToneCurve>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float[] samples;

	public ToneCurve()
		: this(Array.Empty<float>(), CurveKind.Unknown)
	{
	}

	public ToneCurve(float value)
		: this(new float[1] { value }, CurveKind.Unknown)
	{
	}

	public ToneCurve(float[] values)
		: this(values, CurveKind.Unknown)
	{
	}

	public ToneCurve(CurveKind kind)
		: this(Array.Empty<float>(), kind)
	{
	}

	public ToneCurve(float value, CurveKind kind)
		: this(new float[1] { value }, kind)
	{
	}

	public ToneCurve(float[] values, CurveKind kind)
		: base(IccTagType.Curve, kind)
	{
		samples = values ?? Array.Empty<float>();
	}

	public float[] GetSamples()
	{
		return samples;
	}

	/// <summary>
	/// Returns 0 unless exactly one sample exists, so a result of 0 cannot tell a stored zero from
	/// an empty or multi-sample curve.
	/// </summary>
	public float GetSingleValue()
	{
		if (!IsSingleValue())
		{
			return 0f;
		}
		return GetSamples()[0];
	}

	public bool IsEmpty()
	{
		return GetSamples().Length == 0;
	}

	public bool IsSingleValue()
	{
		return GetSamples().Length == 1;
	}

	public override bool Equals(ElementBase? obj)
	{
		if (!(obj is ToneCurve other))
		{
			return false;
		}
		return Equals(other);
	}

	public bool Equals(ToneCurve? other)
	{
		if (other == null)
		{
			return false;
		}
		// The same instance returns true before the sample-by-sample comparison.
		if (this == other)
		{
			return true;
		}
		return base.Equals(other) && MemoryExtensions.SequenceEqual<float>(MemoryExtensions.AsSpan<float>(GetSamples()), other.GetSamples());
	}

	public override bool Equals(object? obj)
	{
		if (!(obj is ToneCurve other))
		{
			return false;
		}
		return Equals(other);
	}

	public override int GetHashCode()
	{
		// The samples go in by content, so equal curves with separate sample arrays hash the same.
		HashCode hash = new HashCode();
		hash.Add(ihc());
		foreach (float sample in GetSamples())
		{
			hash.Add(sample);
		}
		return hash.ToHashCode();
	}
}
