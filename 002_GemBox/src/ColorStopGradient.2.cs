/*
 * Fills spans of pixels with a gradient shaded from a start point and blends them into the target
 * image row. ComputePixel picks the color of one pixel in one of three ways. The exact start point
 * gets the start color. With three layers and the triangle not ignored, the color is a barycentric
 * blend inside a triangle. Otherwise a ray is cast from the start through the pixel to the nearest
 * layer segment. Fill runs ComputePixel along a row into a scratch buffer alongside opacity-scaled
 * coverage and hands both to the blender, and Dispose releases that buffer.
 */
using System;
using System.Numerics;

internal sealed partial class ColorStopGradient : Equatable {
	private sealed partial class TriangleInterpolator<T> : foi<T>
		where T : unmanaged, IPixel<T> {
		internal T ComputePixel(int x, int y) {
			var p = new Vector2(x, y);
			// Handled first so the ray direction below is never normalized from a zero vector.
			if (p == start) {
				return startColor;
			}

			if (layers.Count == 3 && !ignoreTriangle) {
				// Returns endColor when the pixel lies outside the triangle formed by the three
				// layers' start points.
				if (!TriangleIntersection(layers[0].GetStartPoint(), layers[1].GetStartPoint(), layers[2].GetStartPoint(), p, out float u, out float v)) {
					return endColor;
				}

				// The weights 1-u-v, u and v from TriangleIntersection combine three layer colors
				// into one vector.
				var bary = (1 - u - v) * layers[0].GetStartColor() + u * layers[0].GetEndColor() + v * layers[2].GetStartColor();
				T pixel = default;
				pixel.__n602cde1ff12f95b93612a346(bary);
				return pixel;
			}

			var rayDirection = Vector2.Normalize(p - start);
			// The ray leaves the pixel along the start-to-pixel direction and reaches rayMaxLength
			// beyond it.
			var rayEnd = p + (rayDirection * rayMaxLength);
			var intersection = FindIntersection(p, rayEnd);
			if (!intersection.HasValue) {
				return endColor;
			}

			var intercectionPoint = intersection.Value.Item2;
			var intercectedColor = intersection.Value.Item1.Interpolate((FloatPoint2)intercectionPoint);
			var totalDistance = GetDistance((FloatPoint2)intercectionPoint, (FloatPoint2)start);
			// Example: start (0,0), intersection (10,0), pixel (4,0) gives total 10 and ratio 6/10
			// = 0.6, so the result lies 60% of the way from the segment color toward the end
			// color. A zero total distance gives ratio 0.
			var brushRatio = totalDistance > 0 ? GetDistance((FloatPoint2)intercectionPoint, (FloatPoint2)p) / totalDistance : 0;
			var result = Vector4.Lerp(intercectedColor, endColorVector, brushRatio);
			T color = default;
			color.__n602cde1ff12f95b93612a346(result);
			return color;
		}

		public override void Fill(Span<float> amounts, int x, int y) {
			// Both scratch spans are cut to the request length, so the buffer must hold at least
			// amounts.Length entries.
			var amountSpan = buffer.acne().Slice(0, amounts.Length);
			var gradientSpan = buffer.acnf().Slice(0, amounts.Length);

			float opacity = aywi().bgid();
			// Below full opacity each coverage value is scaled. At 1 or above it is copied
			// unchanged.
			if (opacity < 1) {
				for (int i = 0; i < amounts.Length; i++) {
					amountSpan[i] = amounts[i] * opacity;
					gradientSpan[i] = ComputePixel(x + i, y);
				}
			} else {
				for (int i = 0; i < amounts.Length; i++) {
					amountSpan[i] = amounts[i];
					gradientSpan[i] = ComputePixel(x + i, y);
				}
			}

			var targetSpan = bqwl.bqrt.lnk(y).Slice(x, amounts.Length);

			// The target row slice serves as both destination and background, so the blend happens
			// in place.
			bqwk.__na05369e888d9ef7754470498(
				aywf(),
				targetSpan,
				targetSpan,
				gradientSpan,
				amountSpan
			);
		}

		protected override void Dispose(bool disposing) {
			// The flag makes repeated Dispose calls return without doing anything.
			if (resourcesDisposed) {
				return;
			}

			base.Dispose(disposing);

			if (disposing) {
				buffer.Dispose();
			}

			resourcesDisposed = true;
		}

		/// <summary>
		/// Keeps the hit nearest to raySource by squared distance, and the first hit is taken
		/// unconditionally. Null means no layer was hit.
		/// </summary>
		private System.Nullable<System.ValueTuple<ColorStopGradient.GradientSegment, Vector2>> FindIntersection(Vector2 raySource, Vector2 rayEnd) {
			ColorStopGradient.GradientSegment closestLayer = null;
			Vector2 closestPoint = Vector2.Zero;
			Vector2 intersectionPoint = default;

			for (int i = 0; i < layers.Count; ++i) {
				if (layers[i].TryIntersect(raySource, rayEnd, ref intersectionPoint)
					&& (closestLayer == null || Vector2.DistanceSquared(raySource, intersectionPoint) < Vector2.DistanceSquared(raySource, closestPoint))) {
					closestPoint = intersectionPoint;
					closestLayer = layers[i];
				}
			}

			if (closestLayer == null) {
				return null;
			}

			return (closestLayer, closestPoint);
		}

		private static bool TriangleIntersection(Vector2 a, Vector2 b, Vector2 c, Vector2 origin, out float lambda1, out float lambda2) {
			Vector2 ab = b - a;
			Vector2 bc = c - b;
			Vector2 ca = a - c;
			Vector2 ap = origin - a;
			Vector2 bp = origin - b;
			Vector2 cp = origin - c;

			// These are the z-components of 2D cross products of each edge with the vector from
			// that edge's start corner to the point.
			Vector3 n = Vector3.Cross(new Vector3(ab.X, ab.Y, 0), new Vector3(ap.X, ap.Y, 0));
			Vector3 n1 = Vector3.Cross(new Vector3(bc.X, bc.Y, 0), new Vector3(bp.X, bp.Y, 0));
			Vector3 n2 = Vector3.Cross(new Vector3(ca.X, ca.Y, 0), new Vector3(cp.X, cp.Y, 0));

			// Reports no hit when either product of dot-product signs equals -1, and both lambdas
			// are zeroed.
			if ((Math.Sign(Vector3.Dot(n, n1)) * Math.Sign(Vector3.Dot(n, n2)) == -1)
				|| (Math.Sign(Vector3.Dot(n, n1)) * Math.Sign(Vector3.Dot(n1, n2)) == -1)) {
				lambda1 = 0f;
				lambda2 = 0f;
				return false;
			}

			// d01 and d21 negate dot products with ca, which turns them into dot products with c -
			// a. lambda1 and lambda2 then solve origin = a + lambda1·(b - a) + lambda2·(c - a).
			float d00 = Vector2.Dot(ab, ab);
			float d01 = -Vector2.Dot(ab, ca);
			float d11 = Vector2.Dot(ca, ca);
			float d20 = Vector2.Dot(ap, ab);
			float d21 = -Vector2.Dot(ap, ca);
			float denom = (d00 * d11) - (d01 * d01);

			lambda1 = ((d11 * d20) - (d01 * d21)) / denom;
			lambda2 = ((d00 * d21) - (d01 * d20)) / denom;
			return true;
		}

		/// <summary>
		/// Returns the point expressed relative to start.
		/// </summary>
		private Vector2 Centered(Vector2 a) {
			return a - start;
		}
	}
}
