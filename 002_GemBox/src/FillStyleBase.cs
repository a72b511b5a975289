/*
 * Abstract freezable base that reports a FillKind. Equals(object) casts with as and calls the
 * abstract typed Equals.
 */
using System;

internal abstract class FillStyleBase : FreezableObject, IEquatable<FillStyleBase>
{
	public abstract FillKind FillDataType { get; }

	public abstract bool Equals(
		FillStyleBase other);

	protected FillStyleBase()
	{
	}

	public sealed override bool Equals(
		object obj)
		=> this.Equals(obj as FillStyleBase);
}
