/*
 * Holds the brushes, alignment, effects and transform used to style text, each starting from a
 * preset and exposed through plain get and set pairs. The setters store the value as given, with
 * no checks.
 */
using System.Numerics;

#pragma warning disable 282

internal sealed class TextStyle
{
	private Paint2 strokeBrush = PaintPresets.anhd;
	private Paint2 fillBrush = PaintPresets.anhd;
	private Paint2 shadowBrush = GradientPresets.yuq;
	private TextAlignment alignment = AlignmentPresets.zoh;
	/// <summary>
	/// A new Effects2 is created for each instance; another style shares this object only if
	/// SetEffects is given the same one.
	/// </summary>
	private IEffects effects = new Effects2();
	private Matrix4x4 transform = MatrixPresets.yuf;
	private Paint2 highlightBrush = ColorPresets.rme;

	public TextStyle()
	{
	}

	public Paint2 GetFillBrush()
	{
		return this.fillBrush;
	}

	public void SetFillBrush(Paint2 value)
	{
		this.fillBrush = value;
	}

	public Paint2 GetStrokeBrush()
	{
		return this.strokeBrush;
	}

	public void SetStrokeBrush(Paint2 value)
	{
		this.strokeBrush = value;
	}

	public Paint2 GetHighlightBrush()
	{
		return this.highlightBrush;
	}

	public void SetHighlightBrush(Paint2 value)
	{
		this.highlightBrush = value;
	}

	public Paint2 GetShadowBrush()
	{
		return this.shadowBrush;
	}

	public void SetShadowBrush(Paint2 value)
	{
		this.shadowBrush = value;
	}

	public TextAlignment GetAlignment()
	{
		return this.alignment;
	}

	public void SetAlignment(TextAlignment value)
	{
		this.alignment = value;
	}

	public IEffects GetEffects()
	{
		return this.effects;
	}

	public void SetEffects(IEffects value)
	{
		this.effects = value;
	}

	public Matrix4x4 GetTransform()
	{
		return this.transform;
	}

	public void SetTransform(Matrix4x4 value)
	{
		this.transform = value;
	}
}

#pragma warning restore 282
