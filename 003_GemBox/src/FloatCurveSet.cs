/*
 * Immutable value holding eight ConvolutionKernel<float> values in fixed positions 0 to 7. Two
 * shared presets, Default and Alternate, are filled once by the static constructor from jyd and
 * jgk. Equality compares the members pairwise in order and stops at the first mismatch, and the
 * hash combines all eight, so equal sets hash alike.
 */
using System;
using System.Diagnostics;

internal readonly struct FloatCurveSet : IEquatable<FloatCurveSet>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static FloatCurveSet Default;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static FloatCurveSet Alternate;

	private readonly ConvolutionKernel<float> m_curve0;

	private readonly ConvolutionKernel<float> m_curve1;

	private readonly ConvolutionKernel<float> m_curve2;

	private readonly ConvolutionKernel<float> m_curve3;

	private readonly ConvolutionKernel<float> m_curve4;

	private readonly ConvolutionKernel<float> m_curve5;

	private readonly ConvolutionKernel<float> m_curve6;

	private readonly ConvolutionKernel<float> m_curve7;

	public FloatCurveSet(
		ConvolutionKernel<float> a,
		ConvolutionKernel<float> b,
		ConvolutionKernel<float> c,
		ConvolutionKernel<float> d,
		ConvolutionKernel<float> e,
		ConvolutionKernel<float> f,
		ConvolutionKernel<float> g,
		ConvolutionKernel<float> h)
	{
		m_curve0 = a;
		m_curve1 = b;
		m_curve2 = c;
		m_curve3 = d;
		m_curve4 = e;
		m_curve5 = f;
		m_curve6 = g;
		m_curve7 = h;
	}

	/// <summary>
	/// The argument order fixes which getter returns each kernel.
	/// </summary>
	static FloatCurveSet()
	{
		Default = new FloatCurveSet(
				jyd.cecd(),
				jyd.cece(),
				jyd.cecf(),
				jyd.cecg(),
				jyd.cech(),
				jyd.ceci(),
				jyd.cecj(),
				jyd.ceck());
		Alternate = new FloatCurveSet(
				jgk.bzst(),
				jgk.bzsu(),
				jgk.bzsv(),
				jgk.bzsw(),
				jgk.bzsx(),
				jgk.bzsy(),
				jgk.bzsz(),
				jgk.bzta());
	}

	public ConvolutionKernel<float> GetCurve0() => m_curve0;

	public ConvolutionKernel<float> GetCurve1() => m_curve1;

	public ConvolutionKernel<float> GetCurve2() => m_curve2;

	public ConvolutionKernel<float> GetCurve3() => m_curve3;

	public ConvolutionKernel<float> GetCurve4() => m_curve4;

	public ConvolutionKernel<float> GetCurve5() => m_curve5;

	public ConvolutionKernel<float> GetCurve6() => m_curve6;

	public ConvolutionKernel<float> GetCurve7() => m_curve7;

	/// <summary>
	/// Delegates to Equals(FloatCurveSet), so it compares contents rather than identity.
	/// </summary>
	public static bool operator ==(FloatCurveSet a, FloatCurveSet b) => a.Equals(b);

	public static bool operator !=(FloatCurveSet a, FloatCurveSet b) => !(a == b);

	public override bool Equals(object obj) {
		if (obj is FloatCurveSet) {
			FloatCurveSet other = (FloatCurveSet)obj;
			return Equals(other);
		}
		return false;
	}

	/// <summary>
	/// Positions matter: the same kernels in a different order are not equal.
	/// </summary>
	public bool Equals(FloatCurveSet other) {
		if (GetCurve0().Equals(other.GetCurve0())) {
			if (GetCurve1().Equals(other.GetCurve1())) {
				if (GetCurve2().Equals(other.GetCurve2())) {
					if (GetCurve3().Equals(other.GetCurve3())) {
						if (GetCurve4().Equals(other.GetCurve4())) {
							if (GetCurve5().Equals(other.GetCurve5())) {
								if (GetCurve6().Equals(other.GetCurve6())) {
									return GetCurve7().Equals(other.GetCurve7());
								}
							}
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Uses the same eight members as Equals, keeping the hash consistent with equality.
	/// </summary>
	public override int GetHashCode() => HashBuilder.Combine(
			GetCurve0(),
			GetCurve1(),
			GetCurve2(),
			GetCurve3(),
			GetCurve4(),
			GetCurve5(),
			GetCurve6(),
			GetCurve7()
		);

	/// <summary>
	/// Each call allocates a fresh array in position order, so changing the array does not alter
	/// this set.
	/// </summary>
	internal ConvolutionKernel<float>[] ToArray() => new ConvolutionKernel<float>[] {
			GetCurve0(),
			GetCurve1(),
			GetCurve2(),
			GetCurve3(),
			GetCurve4(),
			GetCurve5(),
			GetCurve6(),
			GetCurve7()
	};
}
