/// <summary>
/// Extension methods that attach a PipeEffect built from the element's own layout, optionally at a
/// given placement.
/// </summary>
internal static class GeometryExtensions2
{
	public static Element3 Pipe(this Element3 element)
		=> element.With(new PipeEffect(ElementLayout.GetLayout(element)));

	public static Element3 Pipe(this Element3 element, Placement placement)
		=> element.WithOption(new PipeEffect(ElementLayout.GetLayout(element)), placement);
}
