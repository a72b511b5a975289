/*
 * Describes a linear gradient by an angle in radians and turns it into an amt gradient whose start
 * and end points lie symmetrically about the centre of the bounds. TryApply hands
 * preserveDimensions to the provider and takes back its matrix and bounds. Resolve builds an
 * absolute gradient and resolves that gradient. Equality and hashing use the same three fields.
 */
using System;
using System.Diagnostics;
using System.Numerics;

sealed class LinearGradientFill : fmf {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double angle;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool proportional;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool preserveDimensions;

	public LinearGradientFill(double angle, bool proportional, bool preserveDimensions) {
		this.angle = angle;
		this.proportional = proportional;
		this.preserveDimensions = preserveDimensions;
	}

	public override GradientType2 GradientKind() => GradientType2.LinearAngle;

	internal override bool TryApply<TBoundsProvider>(ref TBoundsProvider provider, ham coordinateSystem, ref fmf destination) {
		provider.__na864b8cc38f9eb3c28da98a0(preserveDimensions);

		var matrix = provider.__n1232be0ee1e8a859b27ce5fe();
		ClipRegion bounds = provider.__n50eedc9c05c86273183d5958();
		// The requested coordinate system is kept only for an identity matrix; otherwise the
		// points are built in absolute coordinates.
		destination = CreateGradient(in bounds, (matrix.IsIdentity) ? coordinateSystem : ham.Absolute, in matrix);

		return true;
	}

	internal override fmf Resolve(in ClipRegion bounds, out int num, out int num2) => CreateGradient(in bounds, ham.Absolute, System.Numerics.Matrix3x2.Identity).Resolve(in bounds, out num, out num2);

	internal override void AppendHash(ref HashBuilder hashBuilder) {
		hashBuilder.bjpe(angle.GetHashCode());
		hashBuilder.bjpe(proportional.GetHashCode());
		hashBuilder.bjpe(preserveDimensions.GetHashCode());
	}

	public override bool Equals(fmf other) => IsEqualTo(other as LinearGradientFill);

	public bool IsEqualTo(LinearGradientFill linearAngle) =>
		(linearAngle != null) &&
		proportional == linearAngle.proportional &&
		preserveDimensions == linearAngle.preserveDimensions &&
		angle == linearAngle.angle;

	public override string __n2424047c07da8e709cddbe82(string a, IFormatProvider b) => string.Format(b, StringTable.GetLabel(-535756831), angle.ToString(a, b), proportional, preserveDimensions);

	internal amt CreateGradient(in ClipRegion bounds, ham coordinateSystem, in System.Numerics.Matrix3x2 matrix) {
		float x, y;
		float width = (float)bounds.zor(), height = (float)bounds.zot();

		float sin = (float)System.Math.Sin(angle), cos = (float)System.Math.Cos(angle);

		double w0;
		// The half-length is half the projection of the box onto the unit direction (cos, sin).
		// Example: angle 0, width 100 and height 50 give 50, so the gradient spans the full width.
		if (!proportional)
			w0 = 0.5 * (width * System.Math.Abs(x = cos) + height * System.Math.Abs(y = sin));
		else {
			// The direction becomes (height·cos, width·sin), scaled by area / length². With angle
			// 0, width 100 and height 50: area 2500 and length² 2500 give a scale of 1, so x is 50
			// as in the other branch.
			double area = 0.5 * width * height * (System.Math.Abs(sin) + System.Math.Abs(cos));
			x = height * cos;
			y = width * sin;
			w0 = area / (x * x + y * y);
		}

		float w = (float)w0;

		x *= w;
		y *= w;

		System.Numerics.Vector2 start;
		System.Numerics.Vector2 end;

		switch (coordinateSystem) {
			case ham.Absolute: {
				System.Numerics.Vector2 center = PointFactory.bpiv(bounds.zon() + bounds.zor() / 2D, bounds.zop() + bounds.zot() / 2D);
				start = center - new System.Numerics.Vector2(x, y);
				end = center + new System.Numerics.Vector2(x, y);
				break;
			}
			// Dividing by width and height maps the offsets to the unit box; angle 0 gives start
			// (0, 0.5) and end (1, 0.5).
			case ham.RelativeToBoundingBox: {
				var center = new System.Numerics.Vector2(0.5f, 0.5f);
				start = center - new System.Numerics.Vector2(x / width, y / height);
				end = center + new System.Numerics.Vector2(x / width, y / height);
				break;
			}
			// Any other coordinate system yields null.
			default:
				return null;
		}

		return new amt(start, end, coordinateSystem, in matrix);
	}

	/// <summary>
	/// Non-proportional fills get the angle skewed by the box's aspect. Proportional fills, and
	/// angles that do not change, return the same instance.
	/// </summary>
	internal LinearGradientFill NormalizeAngle(in ClipRegion bounds) {
		if (proportional)
			return this;

		// Example: π/4 in a 200×100 box becomes atan2(70.7, 141.4), about 0.464 radians.
		double normalized = System.Math.Atan2(bounds.zot() * System.Math.Sin(angle), bounds.zor() * System.Math.Cos(angle));
		if (normalized == angle)
			return this;

		return new LinearGradientFill(normalized, proportional, preserveDimensions);
	}
}
