/*
 * Abstract drawable that stores a Matrix3x2 fixed at construction; WithTransform lets subclasses
 * produce a variant with another matrix. IsDrawable always reports true, and DataKey is the
 * instance itself, so two objects with equal matrices still give different keys.
 */
using System;
using System.Diagnostics;
using System.Numerics;

internal abstract class TransformedDrawable : DrawableSource
{
	public sealed override bool IsDrawable
	{
		get
		{
			return true;
		}
	}

	public sealed override object DataKey
	{
		get
		{
			return this;
		}
	}

	private protected double GetRoundedValue()
	{
		// Rounds the avnn value of the matrix to three decimals, e.g. 1.23456 becomes 1.235.
		return Math.Round(Matrix3x2Factory.avnn(this.transform), 3);
	}

	public abstract RenderFlags CreateDrawable();

	public abstract TransformedDrawable WithTransform(Matrix3x2 transform);

	public abstract void Draw2(RenderContext3 context, RenderTarget target, Bounds3 bounds, Bounds3 clipBounds, AxisDirection? direction);

	private protected TransformedDrawable(Matrix3x2 transform)
	{
		this.transform = transform;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly Matrix3x2 transform;
}
