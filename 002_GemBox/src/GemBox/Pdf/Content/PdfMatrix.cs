/*
 * An affine 2D transform with six coefficients and a MatrixKind tag. The constructor derives the
 * tag from the coefficients, and the integer value of the tag picks one of five IPdfMatrixOps
 * strategy objects. Most operations (append, invert, transform, decompose, compare) hand off to
 * the strategy chosen by the current kind. For the Identity kind, the scale fields hold zero, not
 * one. The stored fields then match default(PdfMatrix), which is what Identity returns, and the
 * public accessors substitute 1 for them. Equality, ==, != and GetHashCode use the tolerance of
 * DoubleComparison.Default, not exact comparison.
 */
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

namespace GemBox.Pdf.Content {
	public struct PdfMatrix : IEquatable<PdfMatrix> {
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly int IdentityHashCode = HashCode.Combine<int, int, int, int, int, int>(1, 0, 0, 1, 0, 0);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly DoubleComparison Comparer = DoubleComparison.Default;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly IPdfMatrixOps[] Operations = { new PdfMatrixCalculator(), new MatrixOperations(), new PdfMatrixMath(), new SkewOps(), new MatrixMath() };
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static PdfMatrix identity = default(PdfMatrix);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double scaleX;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double skewY;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double skewX;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double scaleY;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double offsetX;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double offsetY;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal MatrixKind kind;
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal Matrix3x2 ToNumericsMatrix() {
			// Identity stores zero scales, so passing the raw fields would build a collapsing
			// matrix; the numerics identity is returned instead.
			if (this.kind != MatrixKind.Identity) {
				return GeometryHelpers.CreateMatrix(this.scaleX, this.skewY, this.skewX, this.scaleY, this.offsetX, this.offsetY);
			}
			return Matrix3x2.Identity;
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal Matrix3x2 ToNumericsMatrix(PdfPoint origin) {
			return PdfMatrix.Operations[(int)this.kind].ToMatrix3x2(in this, origin);
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static PdfMatrix Identity {
			get {
				return PdfMatrix.identity;
			}
		}
		public double M11 {
			get {
				if (this.kind != MatrixKind.Identity) {
					return this.scaleX;
				}
				return 1d;
			}
		}
		/// <summary>
		/// The Identity kind is set only when both skews are zero, so this and the offsets need no
		/// identity check.
		/// </summary>
		public double M12 {
			get {
				return this.skewY;
			}
		}
		public double M21 {
			get {
				return this.skewX;
			}
		}
		public double M22 {
			get {
				if (this.kind != MatrixKind.Identity) {
					return this.scaleY;
				}
				return 1d;
			}
		}
		public double OffsetX {
			get {
				return this.offsetX;
			}
		}
		public double OffsetY {
			get {
				return this.offsetY;
			}
		}
		public bool IsIdentity {
			get {
				// The kind check is the fast path. Otherwise the matrix is compared within
				// tolerance against identity, so a Scaling matrix of 1.0000000001 can still count
				// as identity.
				return this.kind == MatrixKind.Identity || this.IsApproximatelyEqual(ref PdfMatrix.identity);
			}
		}
		internal bool HasIdentityKind() {
			return this.kind == MatrixKind.Identity;
		}
		internal double GetDeterminant() {
			return PdfMatrix.Operations[(int)this.kind].GetDeterminant(in this);
		}
		internal bool HasOnlySkewX() {
			// True only when M12 is exactly zero and M21 is nonzero.
			return this.skewY == 0.0 && this.skewX != 0.0;
		}
		internal PdfPoint GetOffset() {
			return new PdfPoint(this.offsetX, this.offsetY);
		}
		public PdfMatrix(double m11, double m12, double m21, double m22, double offsetX, double offsetY) {
			this.scaleX = m11;
			this.skewY = m12;
			this.skewX = m21;
			this.scaleY = m22;
			this.offsetX = offsetX;
			this.offsetY = offsetY;
			// Worked kinds: (2,0,0,3,0,0) gives Scaling; (1,0,0,1,5,0) gives Identity with the
			// Translation flag; (2,0,0,2,5,5) gives Scaling|Translation; any nonzero skew gives
			// Unknown.
			if (this.skewY == 0.0 && this.skewX == 0.0) {
				this.kind = MatrixKind.Identity;
				if (this.scaleX != 1.0 || this.scaleY != 1.0) {
					this.kind = MatrixKind.Scaling;
				}
				if (this.offsetX != 0.0 || this.offsetY != 0.0) {
					this.kind |= MatrixKind.Translation;
				}
				if (this.kind == MatrixKind.Identity) {
					// Only a pure identity has its scales zeroed, so it matches
					// default(PdfMatrix).
					this.scaleX = (this.scaleY = 0.0);
				}
			} else {
				this.kind = MatrixKind.Unknown;
			}
		}
		/// <summary>
		/// Translate, Rotate, Scale and Skew build a matrix and Append it to this instance in
		/// place. Calling them on a struct copy changes only that copy.
		/// </summary>
		public void Translate(double offsetX, double offsetY) {
			ref PdfMatrix ptr = ref this;
			PdfMatrix pdfMatrix = PdfMatrix.CreateTranslation(offsetX, offsetY);
			ptr.Append(in pdfMatrix);
		}
		public void Rotate(double angle, double centerX = 0.0, double centerY = 0.0) {
			ref PdfMatrix ptr = ref this;
			PdfMatrix pdfMatrix = PdfMatrix.CreateRotation(angle, centerX, centerY);
			ptr.Append(in pdfMatrix);
		}
		public void Scale(double scaleX, double scaleY, double centerX = 0.0, double centerY = 0.0) {
			ref PdfMatrix ptr = ref this;
			PdfMatrix pdfMatrix = PdfMatrix.CreateScale(scaleX, scaleY, centerX, centerY);
			ptr.Append(in pdfMatrix);
		}
		internal void Skew(double a, double b, double c, double d) {
			ref PdfMatrix ptr = ref this;
			PdfMatrix pdfMatrix = PdfMatrix.CreateSkew(a, b, c, d);
			ptr.Append(in pdfMatrix);
		}
		public static PdfMatrix CreateTranslation(double offsetX, double offsetY) {
			return new PdfMatrix(1.0, 0.0, 0.0, 1.0, offsetX, offsetY);
		}
		internal static PdfMatrix CreateRotation(double angle, double dx, double dy) {
			// Degrees are normalized and converted to radians. For a normalized 90 degrees about
			// (10,0), sin is 1 and cos is about 0, giving (0,1,-1,0,10,-10). The offsets keep the
			// centre fixed.
			angle = GeometryHelpers.NormalizeDegrees(angle) * 0.017453292519943295;
			double num = Math.Sin(angle);
			double num2 = Math.Cos(angle);
			double offsetX = dx * (1.0 - num2) + dy * num;
			double offsetY = dy * (1.0 - num2) - dx * num;
			return new PdfMatrix(num2, num, -num, num2, offsetX, offsetY);
		}
		internal static PdfMatrix CreateScale(double scaleX, double scaleY, double dx, double dy) {
			// The offsets keep (dx,dy) fixed: a scale of 2 about (5,5) gives offsets 5-10 = -5 on
			// each axis.
			return new PdfMatrix(scaleX, 0.0, 0.0, scaleY, dx - scaleX * dx, dy - scaleY * dy);
		}
		internal static PdfMatrix CreateSkew(double a, double b, double dx, double dy) {
			a = GeometryHelpers.NormalizeDegrees(a) * 0.017453292519943295;
			b = GeometryHelpers.NormalizeDegrees(b) * 0.017453292519943295;
			// The skew is sandwiched between a translation to (dx,dy) and one back by (-dx,-dy),
			// so it acts about that point. The angle b feeds M12 and the angle a feeds M21.
			PdfMatrix result = PdfMatrix.CreateTranslation(dx, dy);
			PdfMatrix pdfMatrix = new PdfMatrix(1.0, Math.Tan(b), Math.Tan(a), 1.0, 0.0, 0.0);
			result.Append(in pdfMatrix);
			result.Translate(-dx, -dy);
			return result;
		}
		internal static PdfMatrix CreateRectangleMapping(PdfRect source, PdfRect destination) {
			// Per-axis ratio of the sizes, then offsets that move the source's left/bottom onto
			// the destination's. Source (0,0,100,50) to destination (10,20,200,100) gives scales 2
			// and 2 with offsets 10 and 20. A zero source width or height makes the division yield
			// infinity or NaN.
			double num = destination.width / source.width;
			double num2 = destination.height / source.height;
			return new PdfMatrix(num, 0.0, 0.0, num2, -source.left * num + destination.left, -source.bottom * num2 + destination.bottom);
		}
		internal static bool TryCreateFromBasis(double topPoint, double leftPoint, double bottomPoint, double rightPoint, double x, double y, out PdfMatrix matrix) {
			// Builds the matrix from coordinate differences relative to (topPoint, leftPoint),
			// then inverts it in place. The return value is whatever Invert reports.
			matrix = new PdfMatrix(bottomPoint - topPoint, rightPoint - leftPoint, x - topPoint, y - leftPoint, topPoint, leftPoint);
			return matrix.Invert();
		}
		internal void Append(in PdfMatrix other) {
			// Both Append and Prepend dispatch on this instance's current kind before the strategy
			// rewrites this.
			PdfMatrix.Operations[(int)this.kind].InvertTo(in other, ref this);
		}
		internal void Prepend(in PdfMatrix right) {
			PdfMatrix.Operations[(int)this.kind].MultiplyBy(ref this, right);
		}
		internal void TranslateBy(in PdfPoint translate) {
			// A zero translation is skipped, leaving the matrix and its kind untouched.
			if (translate.X != 0.0 || translate.Y != 0.0) {
				PdfMatrix.Operations[(int)this.kind].Translate(ref this, in translate);
			}
		}
		internal void TranslateX(double scale) {
			// Routes to the strategy's Scale with the given value; zero is skipped.
			if (scale != 0.0) {
				PdfMatrix.Operations[(int)this.kind].Scale(ref this, scale);
			}
		}
		internal void TranslateY(double degrees) {
			// Routes to the strategy's Rotate with the given value; zero is skipped.
			if (degrees != 0.0) {
				PdfMatrix.Operations[(int)this.kind].Rotate(ref this, degrees);
			}
		}
		internal void TransformCoordinates(double x, double y, ref double xTransformed, ref double yTransformed) {
			PdfMatrix.Operations[(int)this.kind].TransformPointScaled(in this, x, y, ref xTransformed, ref yTransformed);
		}
		public PdfPoint Transform(PdfPoint point) {
			return PdfMatrix.Operations[(int)this.kind].TransformPoint(in this, point);
		}
		internal void TransformRect(ref PdfRect rect) {
			PdfMatrix.Operations[(int)this.kind].TransformRect(in this, ref rect);
		}
		public void Transform(ref PdfQuad quad) {
			// The strategy is fetched once and applied to all four corners, which are overwritten
			// in place.
			IPdfMatrixOps ops = PdfMatrix.Operations[(int)this.kind];
			quad.Corner0 = ops.TransformPoint(in this, quad.Corner0);
			quad.Corner1 = ops.TransformPoint(in this, quad.Corner1);
			quad.Corner2 = ops.TransformPoint(in this, quad.Corner2);
			quad.Corner3 = ops.TransformPoint(in this, quad.Corner3);
		}
		public bool Invert() {
			return PdfMatrix.Operations[(int)this.kind].TryInvert(ref this);
		}
		internal bool TryGetRatio(ref PdfMatrix props, bool disableInversion, out double inverseMagnitude) {
			IPdfMatrixOps ops = PdfMatrix.Operations[(int)this.kind];
			// Both TryGetRatio overloads first require AreEqual to accept the pair; when it does
			// not, they return false with NaN or a default point.
			if (ops.AreEqual(ref this, ref props, PdfMatrix.Comparer)) {
				// disableInversion chooses between the strategy's TryGetDifference (false) and
				// TryGetDistance (true).
				if (!disableInversion) {
					return ops.TryGetDifference(in this, in props, PdfMatrix.Comparer, out inverseMagnitude);
				}
				return ops.TryGetDistance(in this, in props, PdfMatrix.Comparer, out inverseMagnitude);
			} else {
				inverseMagnitude = double.NaN;
				return false;
			}
		}
		internal bool TryGetRatio(ref PdfMatrix direction, out PdfPoint inverseTranslatePoint) {
			IPdfMatrixOps ops = PdfMatrix.Operations[(int)this.kind];
			if (ops.AreEqual(ref this, ref direction, PdfMatrix.Comparer)) {
				return ops.TryGetOffset(in this, in direction, PdfMatrix.Comparer, out inverseTranslatePoint);
			}
			inverseTranslatePoint = default(PdfPoint);
			return false;
		}
		internal void GetScale(out double xScale, out double yScale) {
			IPdfMatrixOps ops = PdfMatrix.Operations[(int)this.kind];
			xScale = ops.GetScaleX(in this);
			yScale = ops.GetScaleY(in this);
		}
		internal bool TryDecompose(out double magnitude, out PdfPoint inverseOffset) {
			return PdfMatrix.Operations[(int)this.kind].TryDecompose(ref this, out magnitude, out inverseOffset);
		}
		internal bool TryDecomposeAt(out double magnitude, out PdfPoint inverseOffset) {
			return PdfMatrix.Operations[(int)this.kind].TryDecomposeAffine(ref this, out magnitude, out inverseOffset);
		}
		internal bool DecomposeAngleScale(out double angle, out double sx, out double sy) {
			double m = this.M11;
			double m2 = this.M12;
			double m3 = this.M21;
			double m4 = this.M22;
			// num is the determinant. Whichever row sets a scale, the other scale is the
			// determinant divided by it, so a reflection shows up as a negative scale.
			double num = m * m4 - m2 * m3;
			bool result;
			// The first row is used when it is nonzero. For (0,1,-1,0), its length is 1 and
			// acos(0) is 90 degrees; because M12 is not negative the sign is -1, so angle is -90
			// and sx = sy = 1.
			if (m != 0.0 || m2 != 0.0) {
				double num2 = Math.Sqrt(m * m + m2 * m2);
				angle = 57.29577951308232 * Math.Acos(m / num2) * ((m2 < 0.0) ? 1.0 : -1.0);
				sx = num2;
				sy = num / num2;
				result = true;
			} else if (m3 != 0.0 || m4 != 0.0) {
				double num2 = Math.Sqrt(m3 * m3 + m4 * m4);
				angle = 90.0 - Math.Acos(-m3 / num2) * ((m4 < 0.0) ? 1.0 : -1.0);
				sx = num / num2;
				sy = num2;
				result = true;
			} else {
				// An all-zero linear part cannot be decomposed; all outputs are 0 and the result
				// is false.
				angle = (sx = (sy = 0.0));
				result = false;
			}
			return result;
		}
		internal bool TryGetRotationFlip(out ImageTransform orientation, out double width, out double height) {
			// The centre of the unit square is mapped and used to check the offsets of each
			// recognised case.
			PdfPoint pdfPoint = this.Transform(new PdfPoint(0.5, 0.5));
			bool result;
			if (this.kind == MatrixKind.Identity) {
				orientation = ImageTransform.RotateNoneFlipNone;
				width = 1.0;
				height = 1.0;
				result = (Math.Abs(pdfPoint.X - width / 2.0) < 0.0001 && Math.Abs(pdfPoint.Y - height / 2.0) < 0.0001);
			} else if (this.scaleX > 0.0001 && Math.Abs(this.skewY) < 0.0001 && Math.Abs(this.skewX) < 0.0001 && this.scaleY > 0.0001) {
				orientation = ImageTransform.RotateNoneFlipNone;
				width = this.scaleX;
				height = this.scaleY;
				result = (Math.Abs(this.offsetX - (pdfPoint.X - width / 2.0)) < 0.0001 && Math.Abs(this.offsetY - (pdfPoint.Y - height / 2.0)) < 0.0001);
			} else if (this.scaleX < -0.0001 && Math.Abs(this.skewY) < 0.0001 && Math.Abs(this.skewX) < 0.0001 && this.scaleY > 0.0001) {
				orientation = ImageTransform.RotateNoneFlipX;
				width = -this.scaleX;
				height = this.scaleY;
				result = (Math.Abs(this.offsetX - (pdfPoint.X + width / 2.0)) < 0.0001 && Math.Abs(this.offsetY - (pdfPoint.Y - height / 2.0)) < 0.0001);
			} else if (this.scaleX < -0.0001 && Math.Abs(this.skewY) < 0.0001 && Math.Abs(this.skewX) < 0.0001 && this.scaleY < -0.0001) {
				orientation = ImageTransform.RotateNoneFlipXY;
				width = -this.scaleX;
				height = -this.scaleY;
				result = (Math.Abs(this.offsetX - (pdfPoint.X + width / 2.0)) < 0.0001 && Math.Abs(this.offsetY - (pdfPoint.Y + height / 2.0)) < 0.0001);
			} else if (this.scaleX > 0.0001 && Math.Abs(this.skewY) < 0.0001 && Math.Abs(this.skewX) < 0.0001 && this.scaleY < -0.0001) {
				orientation = ImageTransform.RotateNoneFlipY;
				width = this.scaleX;
				height = -this.scaleY;
				result = (Math.Abs(this.offsetX - (pdfPoint.X - width / 2.0)) < 0.0001 && Math.Abs(this.offsetY - (pdfPoint.Y + height / 2.0)) < 0.0001);
			} else if (Math.Abs(this.scaleX) < 0.0001 && this.skewY < -0.0001 && this.skewX < -0.0001 && Math.Abs(this.scaleY) < 0.0001) {
				orientation = ImageTransform.Rotate90FlipX;
				width = -this.skewY;
				height = -this.skewX;
				result = (Math.Abs(this.offsetX - (pdfPoint.X + height / 2.0)) < 0.0001 && Math.Abs(this.offsetY - (pdfPoint.Y + width / 2.0)) < 0.0001);
			} else if (Math.Abs(this.scaleX) < 0.0001 && this.skewY < -0.0001 && this.skewX > 0.0001 && Math.Abs(this.scaleY) < 0.0001) {
				orientation = ImageTransform.Rotate90FlipNone;
				width = -this.skewY;
				height = this.skewX;
				result = (Math.Abs(this.offsetX - (pdfPoint.X - height / 2.0)) < 0.0001 && Math.Abs(this.offsetY - (pdfPoint.Y + width / 2.0)) < 0.0001);
			} else if (Math.Abs(this.scaleX) < 0.0001 && this.skewY > 0.0001 && this.skewX > 0.0001 && Math.Abs(this.scaleY) < 0.0001) {
				orientation = ImageTransform.Rotate90FlipY;
				width = this.skewY;
				height = this.skewX;
				result = (Math.Abs(this.offsetX - (pdfPoint.X - height / 2.0)) < 0.0001 && Math.Abs(this.offsetY - (pdfPoint.Y - width / 2.0)) < 0.0001);
			} else if (Math.Abs(this.scaleX) < 0.0001 && this.skewY > 0.0001 && this.skewX < -0.0001 && Math.Abs(this.scaleY) < 0.0001) {
				orientation = ImageTransform.Rotate90FlipXY;
				width = this.skewY;
				height = -this.skewX;
				result = (Math.Abs(this.offsetX - (pdfPoint.X + height / 2.0)) < 0.0001 && Math.Abs(this.offsetY - (pdfPoint.Y - width / 2.0)) < 0.0001);
			} else {
				// Any other pattern, including real skews or non-right angles, returns false with
				// a NaN size.
				orientation = ImageTransform.RotateNoneFlipNone;
				width = (height = double.NaN);
				result = false;
			}
			return result;
		}
		internal PdfArray ToPdfArray() {
			// Written in PDF array order a b c d e f. M11 and M22 are used so the Identity kind
			// writes 1 rather than the stored zeros.
			PdfCollection values = new ColorValues(6) { this.M11, this.skewY, this.skewX, this.M22, this.offsetX, this.offsetY };
			return PdfObjectExtensions.GetArray(values);
		}
		internal static int NormalizeAngle(int degrees) {
			// C# % keeps the sign of the dividend, so -90 becomes -90 and is then shifted to 270;
			// 450 becomes 90.
			degrees %= 360;
			if (degrees < 0) {
				degrees += 360;
			}
			return degrees;
		}
		internal static PdfMatrix CreateRotatedPage(int degrees, PdfRectangle rect) {
			PdfMatrix result;
			// Only exactly 90, 180 and 270 are matched. Values such as -90 or 450 fall to identity
			// unless first passed through NormalizeAngle. The 90 and 270 cases use the page width
			// or height as the offset that brings content back into positive coordinates.
			switch (degrees) {
			case 90:
				result = new PdfMatrix(0.0, -1.0, 1.0, 0.0, 0.0, rect.Width);
				break;
			case 180:
				result = new PdfMatrix(-1.0, 0.0, 0.0, -1.0, rect.Width, rect.Height);
				break;
			case 270:
				result = new PdfMatrix(0.0, 1.0, -1.0, 0.0, rect.Height, 0.0);
				break;
			default:
				result = PdfMatrix.Identity;
				break;
			}
			return result;
		}
		internal static PdfMatrix CreateInverseRotatedPage(int degrees, PdfRectangle rect) {
			PdfMatrix result;
			switch (degrees) {
			case 90:
				result = new PdfMatrix(0.0, 1.0, -1.0, 0.0, rect.Width, 0.0);
				break;
			// 180 degrees uses the same matrix as the forward case, since that half-turn mapping
			// is its own inverse.
			case 180:
				result = new PdfMatrix(-1.0, 0.0, 0.0, -1.0, rect.Width, rect.Height);
				break;
			case 270:
				result = new PdfMatrix(0.0, -1.0, 1.0, 0.0, 0.0, rect.Height);
				break;
			default:
				result = PdfMatrix.Identity;
				break;
			}
			return result;
		}
		internal bool TryGetBounds(out PdfRect rect) {
			return PdfMatrix.Operations[(int)this.kind].TryGetBounds(in this, out rect);
		}
		public override string ToString() {
			// For the Identity kind, the logical 1s replace the zeroed stored scales.
			double[] values = new double[]
			{
				(this.kind == MatrixKind.Identity) ? 1.0 : this.scaleX,
				this.skewY,
				this.skewX,
				(this.kind == MatrixKind.Identity) ? 1.0 : this.scaleY,
				this.offsetX,
				this.offsetY
			};
			return StringTable.ResolveString(1898434001) + ArgumentFormatter.JoinItems(values, StringTable.ResolveString(1898437289), null) + StringTable.ResolveString(1898434009);
		}
		internal bool CanDivideBy(ref PdfMatrix other) {
			return PdfMatrix.Operations[(int)this.kind].AreEqual(ref this, ref other, PdfMatrix.Comparer);
		}
		internal bool IsApproximatelyEqual(ref PdfMatrix other) {
			return this.IsApproximatelyEqual(ref other, PdfMatrix.Comparer);
		}
		internal bool IsApproximatelyEqual(ref PdfMatrix other, IEqualityComparer<double> comparer) {
			return PdfMatrix.Operations[(int)this.kind].AreApproximatelyEqual(ref this, ref other, comparer);
		}
		public bool Equals(PdfMatrix other) {
			return this.IsApproximatelyEqual(ref other);
		}
		public override bool Equals(object obj) {
			return obj is PdfMatrix pdfMatrix && this.IsApproximatelyEqual(ref pdfMatrix);
		}
		public override int GetHashCode() {
			int result;
			// The Identity kind uses a fixed hash; other kinds combine the comparer's hash of
			// every stored field.
			if (this.kind == MatrixKind.Identity) {
				result = PdfMatrix.IdentityHashCode;
			} else {
				DoubleComparison comparer = PdfMatrix.Comparer;
				double value = this.scaleX;
				double value2 = this.skewY;
				double value3 = this.skewX;
				double value4 = this.scaleY;
				double value5 = this.offsetX;
				double value6 = this.offsetY;
				result = HashCode.Combine<int, int, int, int, int, int>(comparer.GetHashCode(value), comparer.GetHashCode(value2), comparer.GetHashCode(value3), comparer.GetHashCode(value4), comparer.GetHashCode(value5), comparer.GetHashCode(value6));
			}
			return result;
		}
		public static PdfMatrix Multiply(PdfMatrix additionalTransform, PdfMatrix existingTransform) {
			// The arguments are struct copies, so the caller's existingTransform is not modified;
			// the copy has additionalTransform appended and is returned.
			existingTransform.Append(in additionalTransform);
			return existingTransform;
		}
		public static PdfMatrix operator *(PdfMatrix additionalTransform, PdfMatrix existingTransform) {
			existingTransform.Append(in additionalTransform);
			return existingTransform;
		}
		public static bool operator ==(PdfMatrix first, PdfMatrix second) {
			return first.IsApproximatelyEqual(ref second);
		}
		public static bool operator !=(PdfMatrix first, PdfMatrix second) {
			return !first.IsApproximatelyEqual(ref second);
		}
	}
}
