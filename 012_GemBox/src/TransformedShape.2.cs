/*
 * Wraps a shape source for TransformBase; jm shapes are wrapped in asv first. Transforms are
 * delegated to uo.lfo along with this instance's opc and opd values.
 */
using System.Numerics;

internal sealed class TransformedShape : TransformBase
{
	public TransformedShape(jm shape)
		: base(new asv(shape))
	{
	}


	public TransformedShape(jm shape, float value)
		: base(new asv(shape), value)
	{
	}


	public TransformedShape(ans source)
		: base(source)
	{
	}


	public TransformedShape(ans source, float value)
		: base(source, value)
	{
	}


	public TransformedShape(vq source)
		: base(source)
	{
	}


	/// <summary>
	/// Equal only to another TransformedShape whose base state also matches.
	/// </summary>
	public override bool Equals(TransformBase other) =>
		other is TransformedShape && base.Equals(other);


	public override cxz ApplyTransform(cxz shape, float value, Matrix3x2 matrix) =>
		uo.lfo(shape, value, matrix, this.opc(), this.opd());
}
