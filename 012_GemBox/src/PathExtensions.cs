/// <summary>
/// ConvertTo overloads all lead to the last one. A Color3 target is wrapped in ExtentMeasure, a
/// missing Anchor comes from MatrixExtensions.Capture on the element, and the last overload applies
/// an ImageProcessorFactory built from the anchor and target.
/// </summary>
internal static class PathExtensions {
	public static Element3 ConvertTo(this Element3 service, Color3 to) =>
		service.ConvertTo((EquatableBase)new ExtentMeasure(to));

	public static Element3 ConvertTo(this Element3 service, Anchor commandResult, Color3 to) =>
		service.ConvertTo(commandResult, (EquatableBase)new ExtentMeasure(to));

	public static Element3 ConvertTo(this Element3 service, EquatableBase to) =>
		service.ConvertTo(MatrixExtensions.Capture(service), to);

	public static Element3 ConvertTo(this Element3 from, Anchor commandResult, EquatableBase to) {
		return from.__n008d837d91db9d0538987f45((IEffect)new ImageProcessorFactory(commandResult, to));
	}
}
