/*
 * An immutable 2D affine transform in row-vector form: a point [x y 1] is multiplied by the
 * matrix, so x' = x*scaleX + y*rotationY + translateX and y' = x*rotationX + y*scaleY +
 * translateY. Prepend and Append compose transforms into new instances, and equality compares all
 * six values exactly.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace External.Fixed.Content
{
	// Immutable.
	internal sealed class Matrix : IEquatable<Matrix>
	{
		// Based on: http://msdn.microsoft.com/en-us/library/ms748966.aspx

		// The matrix layout is:
		// [ x0 x1 0 ]
		// [ y0 y1 0 ]
		// [ z0 z1 1 ]

		private readonly double scaleX;
		private readonly double rotationX;
		private readonly double rotationY;
		private readonly double scaleY;
		private readonly double translateX;
		private readonly double translateY;

		public Matrix(double scaleX, double rotationX, double rotationY, double scaleY, double translateX, double translateY)
		{
			this.scaleX = scaleX;
			this.rotationX = rotationX;
			this.rotationY = rotationY;
			this.scaleY = scaleY;
			this.translateX = translateX;
			this.translateY = translateY;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static readonly Matrix Identity = new Matrix(1, 0, 0, 1, 0, 0);

		public bool IsScaleTranslate
		{
			// True when no rotation or skew terms are present, so axes stay aligned.
			get { return this.rotationX == 0 && this.rotationY == 0; }
		}

		public bool IsSupportedText
		{
			// Only requires rotationX to be zero, meaning x never feeds into y'; a nonzero
			// rotationY is allowed.
			get { return this.rotationX == 0; }
		}

		public bool IsObliqueSimulated
		{
			// A nonzero rotationY adds a multiple of y to x', which slants shapes horizontally.
			get { return this.rotationY != 0; }
		}

		public double ScaleX
		{
			get { return this.scaleX; }
		}

		public double ScaleY
		{
			get { return this.scaleY; }
		}

		/// <summary>
		/// Factor to multiple the width by to make it have the true shape.
		/// </summary>
		public double HorizontalScale
		{
			get
			{
				// Only for scale-translate matrices with both scales nonzero, which avoids
				// dividing by zero; e.g. ScaleX 12 and ScaleY 10 give 1.2, anything else gives 1.
				return this.IsScaleTranslate && this.ScaleX != 0 && this.ScaleY != 0
					? this.ScaleX / this.ScaleY : 1;
			}
		}

		public double TranslateX
		{
			get { return this.translateX; }
		}

		public double TranslateY
		{
			get { return this.translateY; }
		}

		public Point Translation
		{
			get { return new Point(this.translateX, this.translateY); }
		}

		/// <summary>
		/// Prepends the specified matrix to the current 3-by-2
		/// matrix by performing Matrix multiplication.
		/// </summary>
		public Matrix Prepend(Matrix matrix)
		{
			// Returns matrix × this, so a point is transformed by the argument first and by this
			// matrix after; e.g. this translating by 10 and the argument scaling by 2 map x=1 to
			// 12.
			return new Matrix(
				matrix.scaleX * this.scaleX + matrix.rotationX * this.rotationY,
				matrix.scaleX * this.rotationX + matrix.rotationX * this.scaleY,
				matrix.rotationY * this.scaleX + matrix.scaleY * this.rotationY,
				matrix.rotationY * this.rotationX + matrix.scaleY * this.scaleY,
				matrix.translateX * this.scaleX + matrix.translateY * this.rotationY + this.translateX,
				matrix.translateX * this.rotationX + matrix.translateY * this.scaleY + this.translateY);
		}

		public Matrix TranslateHorizontal(double translate)
		{
			// The offset is added after the linear part, in output coordinates.
			return new Matrix(
				this.scaleX, this.rotationX,
				this.rotationY, this.scaleY,
				this.translateX + translate, this.translateY);
		}

		/// <summary>
		/// Appends the specified matrix to the current 3-by-2
		/// matrix by performing Matrix multiplication.
		/// </summary>
		public Matrix Append(Matrix matrix)
		{
			// Returns this × matrix: this transform applies first, then the argument.
			return matrix.Prepend(this);
		}

		/// <summary>
		/// Applies the current transformation to the specified point and returns
		/// the result of the transformation as a new point.
		/// </summary>
		public Point Prepend(Point point)
		{
			return new Point(
				point.X * this.scaleX + point.Y * this.rotationY + this.translateX,
				point.X * this.rotationX + point.Y * this.scaleY + this.translateY);
		}

		public bool Equals(Matrix other)
		{
			// Doubles are compared exactly, so values differing by rounding are unequal.
			return (
				other != null &&
					this.scaleX == other.scaleX &&
					this.rotationX == other.rotationX &&
					this.rotationY == other.rotationY &&
					this.scaleY == other.scaleY &&
					this.translateX == other.translateX &&
					this.translateY == other.translateY);
		}

		public override bool Equals(object obj)
		{
			return this.Equals(obj as Matrix);
		}

		public override int GetHashCode()
		{
			// 527 is 17×31; each field is folded in with multiplier 31.
			var hashCode = 527 + this.scaleX.GetHashCode();
			hashCode = hashCode * 31 + this.rotationX.GetHashCode();
			hashCode = hashCode * 31 + this.rotationY.GetHashCode();
			hashCode = hashCode * 31 + this.scaleY.GetHashCode();
			hashCode = hashCode * 31 + this.translateX.GetHashCode();
			hashCode = hashCode * 31 + this.translateY.GetHashCode();

			return hashCode;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture,
				"{0}/{1}; {2}/{3}; {4}/{5}", this.scaleX, this.rotationX, this.rotationY,
				this.scaleY, this.translateX, this.translateY);
		}

		public static bool operator ==(Matrix matrix1, Matrix matrix2)
		{
			// Covers both operands null and the same instance.
			if (object.ReferenceEquals(matrix1, matrix2))
				return true;

			// Only a null left operand reaches here; a null right one is handled by Equals.
			if (object.ReferenceEquals(matrix1, null))
				return false;

			return matrix1.Equals(matrix2);
		}

		public static bool operator !=(Matrix matrix1, Matrix matrix2)
		{
			return !(matrix1 == matrix2);
		}
	}
}
