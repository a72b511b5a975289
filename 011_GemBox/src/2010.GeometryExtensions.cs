/// <summary>
/// Turns an EncodeResult's width and height into a BoxSize, or into a BoxRect anchored at the
/// origin.
/// </summary>
internal static class GeometryExtensions {
	
	public static BoxSize ToBoxSize(this EncodeResult result) {
		return new BoxSize(result.GetWidth(), result.GetHeight());
	}
	
	public static BoxRect ToBoxRect(this EncodeResult result) {
		return new BoxRect(0, 0, result.GetWidth(), result.GetHeight());
	}
	
}
