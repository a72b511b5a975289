internal sealed partial class ShapeFill : AnnotationBase2
{
	internal ShapeFill(SoundAnnotation item) : base(item.Dictionary())
	{
		this.annotation = item;
	}

	public AudioSourceKind GetMode()
	{
		return this.annotation.GetSourceKind();
	}

	public void SetMode(AudioSourceKind value)
	{
		// Nothing happens when the kind is unchanged, so MarkDirty only fires on a real change.
		if (value != this.GetMode())
		{
			this.annotation.SetSourceKind(value);

			// The rectangle takes the new kind's icon size, keeping its left and top edges: the
			// bottom becomes top minus the icon height.
			var r = this.annotation.GetRectangle();
			var size = PageSizeCatalog.GetIconSize(PageSizeCatalog.GetIcon(value));
			this.annotation.SetRectangle(BoundingBox2.Create(r.GetLeft(), r.GetTop() - size.Height(), size));

			this.MarkDirty();
		}
	}

	public ColorValue4? GetColor3()
	{
		return this.GetColor();
	}

	public void SetColor3(ColorValue4? value)
	{
		this.SetColor(value);
	}

	public double GetOpacity()
	{
		return this.GetFillOpacity();
	}

	public void SetOpacity(double value)
	{
		// One value drives both fill and stroke opacity; GetOpacity reads back the fill one.
		this.SetFillOpacity(value);
		this.SetStrokeOpacity(value);
	}

	/// <inheritdoc/>
	private protected override void Paint()
	{
		FormXObject appearance;
		var mode = this.GetMode();
		var document = this.PageContext;

		// With no source kind or no page context, the current appearance is left untouched.
		if (mode != AudioSourceKind.None && document != null)
		{
			this.ClearResources();

			var icon = PageSizeCatalog.GetIcon(mode);
			// An unset color draws the icon in white.
			var color = this.GetColor3() ?? StandardColors.White;
			appearance = PageSizeCatalog.CreateIconAppearance(icon, document, color, AppearanceState.Normal, true);

			var opacity = this.GetOpacity();
			// Opacity is applied only when it differs from exactly 1.
			if (opacity != 1d)
			{
				appearance = PageSizeCatalog.ApplyOpacity(appearance, opacity, null, null);
			}

			this.SetAppearance(appearance);
		}
	}
}
