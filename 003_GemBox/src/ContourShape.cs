/// <summary>
/// Holds a brush and a list of contours, each contour a list of 2D points, behind plain get/set
/// pairs that do no checks.
/// </summary>
internal sealed class ContourShape : GridBase {
	public ContourShape() {
	}

	public PartItem GetBrush() {
		return brush;
	}

	public void SetBrush(PartItem value) {
		brush = value;
	}

	public System.Collections.Generic.IList<System.Collections.Generic.IList<System.Numerics.Vector2>> GetContours() {
		return contours;
	}

	public void SetContours(System.Collections.Generic.IList<System.Collections.Generic.IList<System.Numerics.Vector2>> value) {
		contours = value;
	}

	private PartItem brush;

	/// <summary>
	/// SetContours stores the caller's list reference as is, so later changes to that list are seen
	/// through GetContours.
	/// </summary>
	private System.Collections.Generic.IList<System.Collections.Generic.IList<System.Numerics.Vector2>> contours;
}
