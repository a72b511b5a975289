/// <summary>
/// Exposes an icon annotation's icon style, color and zoom through the shape element that shares
/// the annotation's own dictionary, and rebuilds the element's appearance images from them.
/// Changing the style also resizes the annotation to the new icon's size and marks the images
/// stale, while zoom changes scale the existing images.
/// </summary>
internal sealed class ButtonStyleBinding : ShapeElementBase
{
	private readonly IconAnnotation annotation;

	internal ButtonStyleBinding(IconAnnotation annotation)
		: base(annotation.GetNativeDictionary())
	{
		this.annotation = annotation;
	}

	public AnnotationIcon3 GetStyle()
		=> annotation.GetIcon();

	public void SetStyle(AnnotationIcon3 value)
	{
		// Setting the current style again is a no-op, so the bounds are not moved and the images
		// are not invalidated.
		if (value != GetStyle())
		{
			annotation.SetIcon(value);
			BoundingBox3 bounds = annotation.GetBounds();
			Size3 size = AnnotationIcons.GetIconSize(AnnotationIcons.GetIconName(value));
			// The box keeps the old left edge and takes the new icon's size, with its vertical
			// coordinate placed at the old top minus the new height.
			annotation.SetBounds(BoundingBox3.CreateAt(bounds.GetLeft(), bounds.GetTop() - size.GetHeight(), size));
			InvalidateImages();
		}
	}

	public ColorSpecification2? GetScale()
		=> GetIconColor();

	public void SetScale(ColorSpecification2? value)
		=> SetIconColor(value);

	public double GetZoom()
		=> GetZoomFactor();

	public void SetZoom(double value)
	{
		SetZoomFactor(value);
		ScaleImages(value);
	}

	private protected override void UpdateImages()
	{
		AnnotationIcon3 icon = GetStyle();
		PdfDocument document = Document;

		// With no icon or no owning document, the existing images are left in place rather than
		// cleared.
		if (icon == AnnotationIcon3.None || document == null)
			return;

		ClearImages();

		AnnotationIconName iconName = AnnotationIcons.GetIconName(icon);
		// A null color draws the icon in black.
		ColorSpecification2 color = GetScale() ?? ColorConstants.Black;
		double zoom = GetZoom();

		FormField image = AnnotationIcons.CreateAppearance(iconName, document, color, ButtonState.Normal, true);
		if (zoom != 1d)
			image = AnnotationIcons.Scale(image, zoom, null, null);

		SetImage(image);

		// The rollover appearance may come back null, in which case only the normal image is set.
		image = AnnotationIcons.CreateAppearance(iconName, document, color, ButtonState.Rollover, true);
		if (image != null)
		{
			if (zoom != 1d)
				image = AnnotationIcons.Scale(image, zoom, null, null);

			SetImage(ButtonState.Rollover, default(ImageVariant), image);
		}
	}
}
