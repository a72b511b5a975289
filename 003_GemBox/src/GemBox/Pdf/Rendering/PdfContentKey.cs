/*
 * Identifies one piece of PDF content to render by its container, format data, fallback resources
 * and transform, and forwards area, clip, content and annotation lookups to the container.
 * Equality and hashing use these four values, so instances can serve as dictionary or cache keys.
 * CreateDrawing renders the key into a new WPF DrawingGroup.
 */
using System.Windows.Media;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;

namespace GemBox.Pdf.Rendering;

internal sealed class PdfContentKey : IEquatable<PdfContentKey>
{
	private readonly IPdfContentContainer contentContainer;
	private readonly PdfContentFormatData formatData;
	private readonly PdfContentResources? fallbackResources;
	private readonly PdfMatrix transform;

	internal PdfContentKey(
		IPdfContentContainer contentContainer,
		PdfContentFormatData? formatData = null,
		IPdfContentResourcesProvider? fallbackResourcesProvider = null,
		bool setTransformFromContentContainer = false)
	{
		this.contentContainer = contentContainer;
		this.formatData = formatData ?? PdfContentFormatData.Initial;
		// Fallback resources are kept only when the container has none of its own; otherwise the
		// field stays null, so keys that differ only in provider compare equal.
		this.fallbackResources = (this.contentContainer.Resources == null) ? fallbackResourcesProvider?.Resources : null;
		// Without the flag the transform is the default matrix, and Equals compares it like any
		// other transform.
		this.transform = setTransformFromContentContainer ? contentContainer.Transform : default;
	}

	public PdfMatrix Transform => this.transform;
	public PdfRectangle Area => this.contentContainer.Area;
	public PdfRectangle GetClip(PdfOutputDeviceType outputDevice) => this.contentContainer.GetClip(outputDevice);
	public PdfContent GetContent() => this.contentContainer.GetContent(this.formatData, this.fallbackResources);
	public PdfAnnotationCollection Annotations => this.contentContainer.Annotations;

	public PdfContentKey WithoutTransform() => new(this.contentContainer, this.formatData, this.fallbackResources, false);

	/// <summary>
	/// The container, format data and resources are compared by reference, so two equal-valued but
	/// separate format data objects give unequal keys.
	/// </summary>
	public bool Equals(PdfContentKey? other)
		=> ReferenceEquals(this.contentContainer, other!.contentContainer)
		&& ReferenceEquals(this.formatData, other.formatData)
		&& ReferenceEquals(this.fallbackResources, other.fallbackResources)
		&& this.transform == other.transform;

	public override bool Equals(object? obj) => (obj is PdfContentKey other) && Equals(other);

	/// <summary>
	/// The hash uses the same four values as Equals, with 0 for missing fallback resources.
	/// </summary>
	public override int GetHashCode() => HashCode.Combine(
		this.contentContainer.GetHashCode(),
		this.formatData.GetHashCode(),
		this.fallbackResources?.GetHashCode() ?? 0,
		this.transform.GetHashCode());

	public System.Windows.Media.Drawing CreateDrawing(WpfRendererContext context)
	{
		var drawingGroup = new DrawingGroup();

		// Do not call context.Renderer.DrawToElement. DrawToElement might call MarkAsDrawn which will stop subsequent content rendering to *this* drawing group.
		using (var drawingContext = drawingGroup.Open())
			context.Renderer.Draw(this, drawingContext, false);

		return drawingGroup;
	}
}
