/*
 * Tracks a current and a previous affine transform, each with an active flag, plus a list of
 * values for the current step. Advance shifts current into previous and empties the list, and
 * Reset returns everything to identity.
 */
using System.Collections.Generic;

internal sealed class PathHistory {
	internal AffineTransform current;
	internal AffineTransform previous;
	internal AffineTransform initial;
	internal int pointCount;

	internal readonly IList<double> values = new List<double>();

	internal bool currentActive = true;
	internal bool previousActive = true;

	internal void Reset() {
		values.Clear();
		current = previous = initial = AffineTransform.GetIdentity();
		currentActive = previousActive = true;
	}

	internal void Advance(in AffineTransform transform) {
		previous = current;
		previousActive = currentActive;

		values.Clear();
		current = transform;
		currentActive = true;
	}
}
