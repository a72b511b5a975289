/*
 * Abstract base for patterns whose equality and hash rest entirely on the object GetIdentity
 * returns; TryGetBounds scales GetSize by a positive vector.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;

#nullable disable

abstract class PatternBase: IEquatable<PatternBase>, IFormattable {
	public abstract object GetIdentity();
	public abstract DoubleSize GetSize();
	public abstract string ToString(string p0, IFormatProvider p1);

	protected PatternBase() {}

	public virtual ColorProfile GetOrigin() => default;

	public virtual bool IsCustom() => false;

	public virtual void ApplyEffect(DrawingContext2 a) {
		throw new NotSupportedException();
	}

	public virtual PatternBase OffsetBy(ColorProfile a) {
		throw new NotSupportedException();
	}

	public virtual PatternBase WithFactor(double a) => this;

	public override int GetHashCode() => GetIdentity().GetHashCode();

	public sealed override bool Equals(object a) => Equals(a as PatternBase);

	/// <summary>
	/// Patterns match when their identities are equal, whatever their concrete types, so
	/// GetIdentity must stay consistent with GetHashCode.
	/// </summary>
	public virtual bool Equals(PatternBase a) => a != null && GetIdentity().Equals(a.GetIdentity());

	public sealed override string ToString() => ToString((string)null, (IFormatProvider)null);

	/// <summary>
	/// Either component zero or negative gives false and default bounds; for a=(2,3) the bounds
	/// start at 0,0 with width akxy()*2 and height akya()*3.
	/// </summary>
	public bool TryGetBounds(Vector2 a, [MaybeNullWhen(false)] out Bounds b) {
		if (a.X <= 0 || a.Y <= 0) {
			b = default;
			return false;
		}

		var c = GetSize();
		b = new(0, 0, c.akxy() * a.X, c.akya() * a.Y);
		return true;
	}
}
