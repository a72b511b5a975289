/// <summary>
/// Fits a cubic Bezier to a run of points in Points by least squares, keeping the end points fixed
/// and the end tangent directions given. The subclass fills Points and calls ComputeChordLengths to
/// build CumulativeLengths, then derives tangents and calls TryFitCurve on an index range.
/// TryFitCurve seeds each point's curve parameter from arc length in NormalizedParameters. It then
/// alternates three steps: solving for how far the control points sit along the tangents, measuring
/// the worst squared error, and refining the parameters by Newton steps. When five passes stay
/// above ErrorThreshold it returns false with the worst point as a split index strictly inside the
/// range, which suits ComputeCenterTangent's need for a neighbour on each side.
/// </summary>
internal abstract class CurveFitter
{
	protected CurveFitter()
	{
	}

	protected bool TryFitCurve(int first, int last, System.Numerics.Vector2 leftTangent, System.Numerics.Vector2 rightTangent, out CubicBezier curve, out int splitIndex)
	{
		System.Collections.Generic.List<System.Numerics.Vector2> points = this.Points;
		// count includes both ends, so first=3, last=7 gives five points.
		int count = last - first + 1;
		if (count < 2)
		{
			throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898436629));
		}
		// With only two points there is nothing to fit, so the control points go a third of the
		// chord along each tangent: start (0,0), end (3,0), tangents (1,0) and (-1,0) give
		// controls (1,0) and (2,0).
		if (count == 2)
		{
			System.Numerics.Vector2 start = points[first];
			System.Numerics.Vector2 end = points[last];
			float distance = Vector2Helpers.Distance(start, end) / 3f;
			System.Numerics.Vector2 control1 = leftTangent * distance + start;
			System.Numerics.Vector2 control2 = rightTangent * distance + end;
			curve = new CubicBezier(start, control1, control2, end);
			splitIndex = 0;
			return true;
		}
		splitIndex = 0;
		// Must run before the loop: GenerateBezier, FindMaxError and Reparameterize all read
		// NormalizedParameters for this same range.
		this.NormalizeParameters(first, last);
		curve = default(CubicBezier);
		// Up to five passes; every pass after the first moves the parameters toward the points'
		// nearest spots on the previous curve before solving again.
		for (int i = 0; i < 5; i++)
		{
			if (i != 0)
			{
				this.Reparameterize(first, last, curve);
			}
			curve = this.GenerateBezier(first, last, leftTangent, rightTangent);
			// FindMaxError returns a squared distance, so ErrorThreshold is compared in squared
			// units; when all passes fail, splitIndex holds the worst point of the last pass.
			if (this.FindMaxError(first, last, curve, out splitIndex) < this.ErrorThreshold)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Estimates the outgoing direction at the first point as a weighted average of unit vectors
	/// from points[0] to its next neighbours. It always starts at points[0] and divides by the
	/// whole polyline's length, and it needs CumulativeLengths filled to match Points.
	/// </summary>
	protected System.Numerics.Vector2 ComputeLeftTangent(int end)
	{
		System.Collections.Generic.List<System.Numerics.Vector2> points = this.Points;
		System.Collections.Generic.List<float> pointLengths = this.CumulativeLengths;
		float totalLength = pointLengths[pointLengths.Count - 1];
		System.Numerics.Vector2 origin = points[0];
		System.Numerics.Vector2 tangent = Vector2Helpers.Normalize(points[1] - origin);
		System.Numerics.Vector2 sum = tangent;
		float weightSum = 1f;
		// Caps the neighbours at index 8 and at end - 1: end=20 averages indices 1..8, while end=3
		// leaves only indices 1 and 2.
		end = System.Math.Min(8, end - 1);
		for (int i = 2; i <= end; i++)
		{
			// The weight (1 - s/total)^3 fades with arc distance, so near points dominate; the
			// direction to point 1 always carries weight 1.
			float t = 1f - pointLengths[i] / totalLength;
			float weight = t * t * t;
			System.Numerics.Vector2 direction = Vector2Helpers.Normalize(points[i] - origin);
			sum += direction * weight;
			weightSum += weight;
		}
		// If the weighted directions cancel out, the plain direction to point 1 is kept rather
		// than normalizing a near-zero vector.
		if (Vector2Helpers.Length(sum) > 1.2E-12f)
		{
			tangent = Vector2Helpers.Normalize(sum / weightSum);
		}
		return tangent;
	}

	/// <summary>
	/// Mirror of ComputeLeftTangent for the last point: it averages unit vectors from the final
	/// point back toward its predecessors, so the result points into the curve.
	/// </summary>
	protected System.Numerics.Vector2 ComputeRightTangent(int start)
	{
		System.Collections.Generic.List<System.Numerics.Vector2> points = this.Points;
		System.Collections.Generic.List<float> pointLengths = this.CumulativeLengths;
		float totalLength = pointLengths[pointLengths.Count - 1];
		System.Numerics.Vector2 origin = points[points.Count - 1];
		System.Numerics.Vector2 tangent = Vector2Helpers.Normalize(points[points.Count - 2] - origin);
		System.Numerics.Vector2 sum = tangent;
		float weightSum = 1f;
		// With 20 points and start=0 the lower bound is max(11, 1) = 11, so indices 18 down to 11
		// contribute, eight directions as on the left end.
		start = System.Math.Max(points.Count - 9, start + 1);
		for (int i = points.Count - 3; i >= start; i--)
		{
			// Here s/total grows toward the end point, so (s/total)^3 again favours the points
			// nearest the origin point.
			float t = pointLengths[i] / totalLength;
			float weight = t * t * t;
			System.Numerics.Vector2 direction = Vector2Helpers.Normalize(points[i] - origin);
			sum += direction * weight;
			weightSum += weight;
		}
		if (Vector2Helpers.Length(sum) > 1.2E-12f)
		{
			tangent = Vector2Helpers.Normalize(sum / weightSum);
		}
		return tangent;
	}

	/// <summary>
	/// Gives one unit tangent at an interior point so that both curves meeting there share it. Each
	/// side averages unit vectors to up to four neighbours, weighting points nearer center more
	/// heavily. center needs a neighbour on each side, because center - 1 and center + 1 are read.
	/// </summary>
	protected System.Numerics.Vector2 ComputeCenterTangent(int first, int last, int center)
	{
		System.Collections.Generic.List<System.Numerics.Vector2> points = this.Points;
		System.Collections.Generic.List<float> pointLengths = this.CumulativeLengths;
		float centerLength = pointLengths[center];
		System.Numerics.Vector2 centerPoint = points[center];
		float startLength = pointLengths[first];
		float span = centerLength - startLength;
		System.Numerics.Vector2 sum = default(System.Numerics.Vector2);
		float weightSum = 0f;
		int i = System.Math.Max(first, center - 4);
		while (i < center)
		{
			// t is the position within first..center, so the point at first gets weight 0. With
			// lengths 0,1,2,3,4, first=0 and center=4, the weights are 0, 0.016, 0.125 and 0.42.
			float t = (pointLengths[i] - startLength) / span;
			float weight = t * t * t;
			System.Numerics.Vector2 direction = Vector2Helpers.Normalize(points[i] - centerPoint);
			sum += direction * weight;
			weightSum += weight;
			i++;
		}
		// Falls back to the single previous neighbour when the weighted sum or total weight is too
		// small to normalize.
		System.Numerics.Vector2 leftTangent = ((Vector2Helpers.Length(sum) > 1.2E-12f && weightSum > 1.2E-12f) ? Vector2Helpers.Normalize(sum / weightSum) : Vector2Helpers.Normalize(points[center - 1] - centerPoint));
		span = pointLengths[last] - centerLength;
		sum = default(System.Numerics.Vector2);
		weightSum = 0f;
		int end = System.Math.Min(last, center + 4);
		int j = center + 1;
		while (j <= end)
		{
			float t = 1f - (pointLengths[j] - centerLength) / span;
			float weight = t * t * t;
			// centerPoint - points[j] points back toward center, in the same sense as the left
			// side's vectors, so the two averages can be added.
			System.Numerics.Vector2 direction = Vector2Helpers.Normalize(centerPoint - points[j]);
			sum += direction * weight;
			weightSum += weight;
			j++;
		}
		System.Numerics.Vector2 rightTangent = ((Vector2Helpers.Length(sum) > 1.2E-12f && weightSum > 1.2E-12f) ? Vector2Helpers.Normalize(sum / weightSum) : Vector2Helpers.Normalize(centerPoint - points[center + 1]));
		sum = leftTangent + rightTangent;
		float lengthSquared = Vector2Helpers.LengthSquared(sum);
		// If the two side directions nearly cancel, as at a sharp reversal, it retries with the
		// immediate neighbours. If those cancel too, it returns the left direction alone.
		if (lengthSquared < 1.2E-12f)
		{
			leftTangent = Vector2Helpers.Normalize(points[center - 1] - centerPoint);
			rightTangent = Vector2Helpers.Normalize(centerPoint - points[center + 1]);
			System.Numerics.Vector2 combined = leftTangent + rightTangent;
			if (Vector2Helpers.LengthSquared(combined) < 1.2E-12f)
			{
				return leftTangent;
			}
			return Vector2Helpers.Normalize(combined / 2f);
		}
		return Vector2Helpers.Normalize(sum / 2f);
	}

	/// <summary>
	/// Appends the running polyline length at each point, so CumulativeLengths[i] matches
	/// Points[i]: (0,0), (3,4), (3,5) gives 0, 5, 6. It appends without clearing and reads
	/// points[0], so the list must start empty and Points must be non-empty.
	/// </summary>
	protected void ComputeChordLengths()
	{
		System.Collections.Generic.List<System.Numerics.Vector2> points = this.Points;
		System.Collections.Generic.List<float> pointLengths = this.CumulativeLengths;
		int count = points.Count;
		pointLengths.Add(0f);
		float totalLength = 0f;
		System.Numerics.Vector2 previous = points[0];
		for (int i = 1; i < count; i++)
		{
			System.Numerics.Vector2 current = points[i];
			totalLength += Vector2Helpers.Distance(previous, current);
			pointLengths.Add(totalLength);
			previous = current;
		}
	}

	/// <summary>
	/// Rebuilds NormalizedParameters for first..last, with index i standing for Points[first + i].
	/// The ends are written as exactly 0 and 1 rather than computed. Lengths 0, 5, 6 over 0..2 give
	/// 0, 0.833, 1.
	/// </summary>
	protected void NormalizeParameters(int first, int last)
	{
		System.Collections.Generic.List<float> pointLengths = this.CumulativeLengths;
		System.Collections.Generic.List<float> chordLengths = this.NormalizedParameters;
		chordLengths.Clear();
		float span = pointLengths[last] - pointLengths[first];
		float startLength = pointLengths[first];
		int count = last - first;
		chordLengths.Add(0f);
		// Only interior points are computed here; the loop stops before count so the final entry
		// is the exact 1 added after it.
		for (int i = 1; i < count; i++)
		{
			chordLengths.Add((pointLengths[first + i] - startLength) / span);
		}
		chordLengths.Add(1f);
	}

	/// <summary>
	/// Solves for alphaLeft and alphaRight, the distances of the control points from start along
	/// leftTangent and from end along rightTangent, that minimize squared error at the current
	/// parameters. It accumulates a 2x2 system of normal equations and solves it by Cramer's rule.
	/// </summary>
	protected CubicBezier GenerateBezier(int first, int last, System.Numerics.Vector2 leftTangent, System.Numerics.Vector2 rightTangent)
	{
		System.Collections.Generic.List<System.Numerics.Vector2> points = this.Points;
		System.Collections.Generic.List<float> chordLengths = this.NormalizedParameters;
		int count = last - first + 1;
		System.Numerics.Vector2 start = points[first];
		System.Numerics.Vector2 end = points[last];
		float c11 = 0f;
		float c12 = 0f;
		float c22 = 0f;
		float x1 = 0f;
		float x2 = 0f;
		for (int i = 1; i < count; i++)
		{
			float t = chordLengths[i];
			float u = 1f - t;
			float b0 = u * u * u;
			float b1 = 3f * u * u * t;
			float b2 = 3f * u * t * t;
			float b3 = t * t * t;
			// The curve with both control points sitting on the end points; the residual is what
			// the tangent terms a1 and a2 must account for.
			System.Numerics.Vector2 basePoint = start * b0 + start * b1 + end * b2 + end * b3;
			System.Numerics.Vector2 residual = points[first + i] - basePoint;
			System.Numerics.Vector2 a1 = leftTangent * b1;
			System.Numerics.Vector2 a2 = rightTangent * b2;
			c11 += Vector2Helpers.Dot(a1, a1);
			c12 += Vector2Helpers.Dot(a1, a2);
			c22 += Vector2Helpers.Dot(a2, a2);
			x1 += Vector2Helpers.Dot(a1, residual);
			x2 += Vector2Helpers.Dot(a2, residual);
		}
		float determinant = c11 * c22 - c12 * c12;
		float rightNumerator = c11 * x2 - c12 * x1;
		// Cramer's rule: alphaLeft = (x1*c22 - x2*c12)/det and alphaRight = (c11*x2 - c12*x1)/det.
		float alphaLeft = (x1 * c22 - x2 * c12) / determinant;
		float alphaRight = rightNumerator / determinant;
		float segmentLength = Vector2Helpers.Distance(start, end);
		float epsilon = 1.2E-12f * segmentLength;
		// A near-singular system or a non-positive distance would put a control point behind its
		// end point, so the third-of-chord heuristic from the two-point case is used instead.
		if (System.Math.Abs(determinant) < 1.2E-12f || alphaLeft < epsilon || alphaRight < epsilon)
		{
			float distance = segmentLength / 3f;
			System.Numerics.Vector2 control1 = leftTangent * distance + start;
			System.Numerics.Vector2 control2 = rightTangent * distance + end;
			return new CubicBezier(start, control1, control2, end);
		}
		System.Numerics.Vector2 fittedControl1 = leftTangent * alphaLeft + start;
		System.Numerics.Vector2 fittedControl2 = rightTangent * alphaRight + end;
		return new CubicBezier(start, fittedControl1, fittedControl2, end);
	}

	/// <summary>
	/// Takes one Newton-Raphson step per interior point toward the parameter where the curve is
	/// nearest that point. The step drives (B(t) - P)·B'(t) to zero, and its derivative is B'·B' +
	/// (B - P)·B''.
	/// </summary>
	protected void Reparameterize(int first, int last, CubicBezier curve)
	{
		System.Collections.Generic.List<System.Numerics.Vector2> points = this.Points;
		System.Collections.Generic.List<float> chordLengths = this.NormalizedParameters;
		int count = last - first;
		for (int i = 1; i < count; i++)
		{
			System.Numerics.Vector2 point = points[first + i];
			float t = chordLengths[i];
			float u = 1f - t;
			// d0..d2 are the control points of the quadratic first derivative, and dd0 and dd1
			// those of the linear second derivative.
			System.Numerics.Vector2 d0 = (curve.Control1 - curve.Start) * 3f;
			System.Numerics.Vector2 d1 = (curve.Control2 - curve.Control1) * 3f;
			System.Numerics.Vector2 d2 = (curve.End - curve.Control2) * 3f;
			System.Numerics.Vector2 dd0 = (d1 - d0) * 2f;
			System.Numerics.Vector2 dd1 = (d2 - d1) * 2f;
			System.Numerics.Vector2 value = curve.Evaluate(t);
			System.Numerics.Vector2 firstDerivative = u * u * d0 + 2f * u * t * d1 + t * t * d2;
			System.Numerics.Vector2 secondDerivative = u * dd0 + t * dd1;
			float numerator = (Vector2Helpers.GetX(value) - Vector2Helpers.GetX(point)) * Vector2Helpers.GetX(firstDerivative) + (Vector2Helpers.GetY(value) - Vector2Helpers.GetY(point)) * Vector2Helpers.GetY(firstDerivative);
			float denominator = Vector2Helpers.GetX(firstDerivative) * Vector2Helpers.GetX(firstDerivative) + Vector2Helpers.GetY(firstDerivative) * Vector2Helpers.GetY(firstDerivative) + (Vector2Helpers.GetX(value) - Vector2Helpers.GetX(point)) * Vector2Helpers.GetX(secondDerivative) + (Vector2Helpers.GetY(value) - Vector2Helpers.GetY(point)) * Vector2Helpers.GetY(secondDerivative);
			float newT = t - numerator / denominator;
			// The new value is kept only when the step is well defined and stays within [0, 1];
			// otherwise the old parameter stays for the next pass.
			if (!(System.Math.Abs(denominator) <= 1.2E-12f) && newT >= 0f && newT <= 1f)
			{
				chordLengths[i] = newT;
			}
		}
	}

	/// <summary>
	/// Returns the largest squared distance between each point and the curve at that point's
	/// parameter, and the absolute index of that point as splitIndex.
	/// </summary>
	protected float FindMaxError(int first, int last, CubicBezier curve, out int splitIndex)
	{
		System.Collections.Generic.List<System.Numerics.Vector2> points = this.Points;
		System.Collections.Generic.List<float> chordLengths = this.NormalizedParameters;
		// Starts at the middle offset, so if no point has positive error the split still falls
		// mid-range: first=10, last=20 gives 15.
		int maxIndex = (last - first + 1) / 2;
		int count = last - first + 1;
		float maxDistance = 0f;
		for (int i = 1; i < count; i++)
		{
			System.Numerics.Vector2 point = points[first + i];
			System.Numerics.Vector2 value = curve.Evaluate(chordLengths[i]);
			float distance = Vector2Helpers.DistanceSquared(point, value);
			if (distance > maxDistance)
			{
				maxDistance = distance;
				maxIndex = i;
			}
		}
		splitIndex = maxIndex + first;
		// Clamps the split to first+1..last-1 so neither part is empty and the split point has
		// neighbours on both sides.
		if (splitIndex <= first)
		{
			splitIndex = first + 1;
		}
		if (splitIndex >= last)
		{
			splitIndex = last - 1;
		}
		return maxDistance;
	}

	/// <summary>
	/// Compared with squared distances from FindMaxError, so it must be given in squared units.
	/// </summary>
	protected float ErrorThreshold;

	protected readonly System.Collections.Generic.List<System.Numerics.Vector2> Points = new System.Collections.Generic.List<System.Numerics.Vector2>(256);

	/// <summary>
	/// Parallel to Points: entry i is the arc length from Points[0] to Points[i].
	/// </summary>
	protected readonly System.Collections.Generic.List<float> CumulativeLengths = new System.Collections.Generic.List<float>(256);

	/// <summary>
	/// Holds parameters for the current range only: entry i belongs to Points[first + i], and
	/// NormalizeParameters rebuilds it for each new range.
	/// </summary>
	protected readonly System.Collections.Generic.List<float> NormalizedParameters = new System.Collections.Generic.List<float>(256);
};
