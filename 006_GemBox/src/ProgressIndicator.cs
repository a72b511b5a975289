internal sealed partial class ProgressIndicator : ChartElement
{
	/// <summary>
	/// Sets the maximum default to 100 and gives the fill and border colours their starting values;
	/// every other field keeps whatever value its declaration gives it.
	/// </summary>
	public ProgressIndicator()
	{
		maximum = 100.0;
		fillColor = new Color(byte.MaxValue, 0, 0, 0);
		borderColor = new Color(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
	}

	public string GetCaption()
	{
		return caption;
	}

	public void SetCaption(string a)
	{
		caption = a;
	}

	public ShapeKind GetShape()
	{
		return shape;
	}

	public void SetShape(ShapeKind a)
	{
		shape = a;
	}

	public double GetValue()
	{
		return value;
	}

	/// <summary>
	/// Stores the value as given; nothing here compares it with the maximum or clamps it.
	/// </summary>
	public void SetValue(double a)
	{
		value = a;
	}

	public double GetMaximum()
	{
		return maximum;
	}

	/// <summary>
	/// Accepts any maximum, including zero or a negative number, without a check.
	/// </summary>
	public void SetMaximum(double a)
	{
		maximum = a;
	}

	public int GetSegments()
	{
		return segments;
	}

	public void SetSegments(int a)
	{
		segments = a;
	}

	public Color GetFillColor()
	{
		return fillColor;
	}

	public void SetFillColor(Color a)
	{
		fillColor = a;
	}

	public Color GetBorderColor()
	{
		return borderColor;
	}

	public void SetBorderColor(Color a)
	{
		borderColor = a;
	}

	public bool IsEnabled()
	{
		return enabled;
	}

	public void SetEnabled(bool a)
	{
		enabled = a;
	}

	public bool IsVisible()
	{
		return visible;
	}

	public void SetVisible(bool a)
	{
		visible = a;
	}

	/// <summary>
	/// Chooses the renderer by shape: only QR gets a CircleRenderer, and every other shape gets a
	/// SquareRenderer, each built around this indicator.
	/// </summary>
	public override Renderer CreateVisual()
	{
		if (GetShape() != ShapeKind.QR)
		{
			return new SquareRenderer(this);
		}
		return new CircleRenderer(this);
	}
}
