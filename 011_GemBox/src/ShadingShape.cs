/*
 * Represents a shading element on a page: it reports its kind, exposes the shading it paints, and
 * maps the shading's bounding box through the element's transform. Copies either share the shading
 * or resolve a matching one for the target context.
 */
using System.Diagnostics;

internal sealed class ShadingShape : ShapeElement
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] internal PdfAnnotation shading;
	
	internal ShadingShape(ContentElementCollection elements, ColorSpace3 colorSpace, PdfAnnotation shading) : base(elements, colorSpace) => this.shading = shading;

	internal SoftMask Geometry3 { get; }

	public override PageElementKind GetShadingType()
	{
		return PageElementKind.Shading;
	}
	/// <summary>
	/// Returns four transformed corners rather than a box, taken in order around the rectangle.
	/// Example: bounds 0,0 to 10,5 give (0,0), (10,0), (10,5), (0,5) before the transform. Missing
	/// bounds give the default value.
	/// </summary>
	public override Bounds4 GetBounds()
	{
		var box = shading.Bounds;
		if (box is null)
			return default;

		var minX = box.GetMinX();
		var minY = box.GetMinY();
		var maxX = box.GetMaxX();
		var maxY = box.GetMaxY();
		var corners = new Bounds4(new Point4(minX, minY), new Point4(maxX, minY), new Point4(maxX, maxY), new Point4(minX, maxY));
		Transform.TransformBounds(ref corners);
		return corners;
	}
	internal override ColorUsage GetRenderer()
	{
		return ColorUsage.Shading;
	}
	public PdfAnnotation GetShape() => shading;
	/// <summary>
	/// Assigning the same reference does nothing. Otherwise null is rejected, the stored value is
	/// the match found for the detached context, and OnChanged fires.
	/// </summary>
	public void SetShape(PdfAnnotation value) { if (!ReferenceEquals(shading, value)) { Guard2.NotNull(value, StringTable.Get(-1060739002)); shading = value.FindMatch(AttachContext.Detached); OnChanged(); } }

	private protected override CloneResult CreateCopy(ContentElementCollection elements, AttachMode mode) => CreateCopyWith(elements, mode);
	/// <summary>
	/// A null mode keeps the very same shading object; otherwise the shading is resolved for the
	/// mode's context. CopyFrom then brings over this element's remaining state.
	/// </summary>
	internal ShadingShape CreateCopyWith(ContentElementCollection elements, AttachMode mode)
	{
		var copy = new ShadingShape(elements, ColorSpace3.Empty, mode is null ? shading : shading.FindMatch(mode.GetContext()));
		copy.CopyFrom(this, mode);
		return copy;
	}
}
