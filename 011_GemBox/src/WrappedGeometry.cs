/*
 * Pairs an inner Color3 with its own SoftMask. Parameters, count and values all come from the
 * inner object, while Transform belongs to the wrapper. Remap and Offset apply the operation to
 * both parts and wrap the results again.
 */
using System;

internal sealed class WrappedGeometry : Color3
{
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Color3 inner;

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly SoftMask transform;

	public WrappedGeometry(Color3 source, SoftMask transform)
	{
		inner = source;
		this.transform = transform;
	}

	public Color3 GetInner()
	{
		return inner;
	}

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	public override ParameterSet Parameters => GetInner().Parameters;

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	public override SoftMask Transform => transform;

	public override int Count()
	{
		return GetInner().Count();
	}

	protected override double GetValue(int i)
	{
		return GetInner()[i];
	}

	internal override Color3 Remap(PdfDocument material)
	{
		Color3 remapped = GetInner().Remap(material);
		SoftMask remappedTransform = Transform.brii(material);
		// If both remapped parts compare equal with == to the current ones, the existing wrapper
		// is returned and no new object is allocated.
		if (remapped == GetInner() && remappedTransform == Transform)
		{
			return this;
		}
		return new WrappedGeometry(remapped, remappedTransform);
	}

	internal override Color3 Offset(AttachMode styles)
	{
		// Unlike Remap, this builds a new wrapper every time.
		return new WrappedGeometry(GetInner().Offset(styles), Transform.brij(styles));
	}

	protected internal override bool ContentEquals(Color3 other)
	{
		if (other is WrappedGeometry wrapped)
		{
			// Equality needs the same transform under != and an inner object that is equal by
			// Equals. Anything that is not a WrappedGeometry is unequal.
			if (Transform != wrapped.Transform)
			{
				return false;
			}
			return GetInner().Equals(wrapped.GetInner());
		}
		return false;
	}

	public override void AddToHash(ref global::System.HashCode hash)
	{
		// Hashes the transform first and then the inner content, matching the two parts that
		// ContentEquals compares.
		hash.Add(Transform.GetHashCode());
		GetInner().AddToHash(ref hash);
	}
}
