/*
 * Scales a value by the ratio between two reference values. It converts each hnf to ccp through
 * converter.bmcb, divides the target vector by the source vector component-wise, multiplies the
 * point by that factor and converts back. For example, source (2,4,1), target (1,2,1) and point
 * (4,4,4) give (2,2,4). When the two references are equal, the input is returned or copied
 * unchanged.
 */
using System.Numerics;

internal sealed class ScaledPointMapper : czf
{
	private readonly hel converter;

	public ScaledPointMapper()
		: this(new hel())
	{
	}

	public ScaledPointMapper(Matrix4x4 a)
		: this(new hel(a))
	{
	}

	internal ScaledPointMapper(hel a)
	{
		converter = a;
	}

	public hnf MapPoint(in hnf a, in hnf b, in hnf c)
	{
		if (b.Equals(c))
		{
			return a;
		}
		ccp point = converter.bmcb(in a);
		ccp sourceWhite = converter.bmcb(in b);
		ccp targetWhite = converter.bmcb(in c);
		Vector3 vector = targetWhite.aebt() / sourceWhite.aebt();
		ccp scaled = new ccp(Vector3.Multiply(vector, point.aebt()));
		return converter.bmcb(in scaled);
	}

	public void MapSpan(System.ReadOnlySpan<hnf> a, System.Span<hnf> b, hnf c, in hnf d)
	{
		// Guard.shi checks the input and output spans before any element is read or written.
		Guard.shi(a, b, StringTable.bvwc(-1060714902));
		int length = a.Length;
		if (c.Equals(d))
		{
			a.CopyTo(b.Slice(0, length));
			return;
		}
		// Walks both spans by reference. The references c and d are converted again on every
		// iteration, so each element matches what MapPoint would return.
		ref hnf reference = ref System.Runtime.InteropServices.MemoryMarshal.GetReference(a);
		ref hnf reference2 = ref System.Runtime.InteropServices.MemoryMarshal.GetReference(b);
		for (int i = 0; i < length; i++)
		{
			ref hnf reference3 = ref System.Runtime.CompilerServices.Unsafe.Add(ref reference, i);
			ref hnf reference4 = ref System.Runtime.CompilerServices.Unsafe.Add(ref reference2, i);
			ccp point = converter.bmcb(in reference3);
			ccp sourceWhite = converter.bmcb(in c);
			ccp targetWhite = converter.bmcb(in d);
			Vector3 vector = targetWhite.aebt() / sourceWhite.aebt();
			ccp scaled = new ccp(Vector3.Multiply(vector, point.aebt()));
			reference4 = converter.bmcb(in scaled);
		}
	}

	hnf czf.__n56728b8b208d5cb29998e119(in hnf a, in hnf b, in hnf c)
	{
		return MapPoint(in a, in b, in c);
	}

	void czf.__n56728b8b208d5cb29998e119(System.ReadOnlySpan<hnf> a, System.Span<hnf> b, hnf c, in hnf d)
	{
		MapSpan(a, b, c, in d);
	}
}
