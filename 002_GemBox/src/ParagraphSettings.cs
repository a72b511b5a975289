/*
 * Paragraph formatting values behind getter/setter pairs, plus a list of text runs, copied by
 * Clone.
 */
using System.Collections.Generic;

internal sealed partial class ParagraphSettings : CloneableBase
{
	private float indent;

	private bool keepTogether;

	private BitDepth2? alignment;

	private ColorType? spacing;

	/// <summary>
	/// Unlike alignment and spacing, which start null, direction starts with the type's default
	/// value, so a new instance reports a direction.
	/// </summary>
	private InterlaceMethod? direction = default(InterlaceMethod);

	private IList<TextRun> items = new List<TextRun>();

	public ParagraphSettings()
	{
	}

	/// <summary>
	/// Copy constructor behind Clone: each property goes through its setter, and runs are added one
	/// by one to this instance's own new list, so adding to or removing from either list later does
	/// not affect the other.
	/// </summary>
	private ParagraphSettings(ParagraphSettings a)
	{
		SetAlignment(a.GetAlignment());
		SetSpacing(a.GetSpacing());
		SetDirection(a.GetDirection());
		SetIndent(a.GetIndent());
		SetSpacingAfter(a.GetSpacingAfter());
		SetBorderStyle(a.GetBorderStyle());
		SetBorderWidth(a.GetBorderWidth());
		SetMargin(a.GetMargin());
		SetKeepTogether(a.GetKeepTogether());
		for (int i = 0; i < a.GetItems().Count; i++)
		{
			GetItems().Add(a.GetItems()[i]);
		}
	}

	public BitDepth2? GetAlignment()
	{
		return alignment;
	}

	public void SetAlignment(BitDepth2? a)
	{
		alignment = a;
	}

	public ColorType? GetSpacing()
	{
		return spacing;
	}

	public void SetSpacing(ColorType? a)
	{
		spacing = a;
	}

	public InterlaceMethod? GetDirection()
	{
		return direction;
	}

	public void SetDirection(InterlaceMethod? a)
	{
		direction = a;
	}

	public float GetIndent()
	{
		return indent;
	}

	public void SetIndent(float a)
	{
		indent = a;
	}

	public FontSpacing? GetSpacingAfter()
	{
		return spacingAfter;
	}

	public void SetSpacingAfter(FontSpacing? a)
	{
		spacingAfter = a;
	}

	public ColorSwatch? GetBorderStyle()
	{
		return borderStyle;
	}

	public void SetBorderStyle(ColorSwatch? a)
	{
		borderStyle = a;
	}

	public PixelColor? GetBorderWidth()
	{
		return borderWidth;
	}

	public void SetBorderWidth(PixelColor? a)
	{
		borderWidth = a;
	}

	public Gray16Pixel? GetMargin()
	{
		return margin;
	}

	public void SetMargin(Gray16Pixel? a)
	{
		margin = a;
	}

	public bool GetKeepTogether()
	{
		return keepTogether;
	}

	public void SetKeepTogether(bool a)
	{
		keepTogether = a;
	}

	public IList<TextRun> GetItems()
	{
		return items;
	}

	/// <summary>
	/// Stores the given list itself, so later changes the caller makes to it show up here.
	/// </summary>
	public void SetItems(IList<TextRun> a)
	{
		items = a;
	}

	public CloneableBase Clone()
	{
		return new ParagraphSettings(this);
	}
}
