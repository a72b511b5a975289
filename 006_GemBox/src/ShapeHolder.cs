internal sealed partial class ShapeHolder {
	internal partial struct ShapeBounds {
		/// <summary>
		/// Stores the shape and its three int values unchanged, with no range checks.
		/// </summary>
		internal ShapeBounds(cby shape, int left, int top, int extent) {
			aggv = shape;
			aggw = left;
			aggx = top;
			aggy = extent;
		}
	}
}
