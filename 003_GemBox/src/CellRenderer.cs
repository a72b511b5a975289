/*
 * Positions and paints a content element: Render builds a new ipe from the content, gives it a
 * rectangle taken from the position with a zero last value, and installs it as the container. The
 * private helpers paint the fill and frame borders of the same content and shift a shape
 * horizontally by a factor from its displayed part and alignment.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using SkiaSharp;

internal sealed class CellRenderer : ContainerElement<doj, ipe, CapabilityFlags>
{
	#region Значения по умолчанию

	/// <summary>
	/// Returns a new EditorContent on each call, with two flags cleared and two numbers zeroed, so
	/// callers can change it without touching another caller's copy.
	/// </summary>
	[SpecialName]
	public override EditorContent CreateDefaultState()
	{
		EditorContent hnpValues = new EditorContent();
		hnpValues.bpuv(false);
		hnpValues.bput(false);
		hnpValues.bpuz(0);
		hnpValues.bpux(0);
		return hnpValues;
	}

	#endregion

	#region Render

	public override void Render(EditorContext lcvPosition, CapabilityFlags keoContext)
	{
		ipe lwVmlState = new ipe(GetContent());
		lwVmlState.wtj().bpvh(new EditorRect(lcvPosition.__n7fde14e6bc13069f581f134e(), lcvPosition.__n3e0d2b46ee5544d0a1c75fee(), lcvPosition.__n8f46ca9a91c880aa6d72f76f(), 0));
		SetContainer(lwVmlState);
	}

	#endregion

	#region Вспомогательные методы

	/// <summary>
	/// The factor starts at -1, 0 or 1 when the shape's wtl() is the content's ddxr, ddxs or ddxt
	/// (0 if none), then gains 1 for Left, -1 for Right and 0 otherwise; x moves by factor times
	/// isStateVisible. Example: ddxt with Left gives 2, so x moves by 2 * isStateVisible, while
	/// ddxr with Left gives 0 and no shift.
	/// </summary>
	private void ApplyAlignmentOffset(Shape aspResult, double isStateVisible)
	{
		// Что отображается.
		int iThisStateIncrement = 0;
		if (aspResult.wtl() == GetContent().ddxr)
			iThisStateIncrement = -1;
		else if (aspResult.wtl() == GetContent().ddxs)
			iThisStateIncrement = 0;
		else if (aspResult.wtl() == GetContent().ddxt)
			iThisStateIncrement = 1;

		// От того, где привязано.
		switch (((LayoutNode2)aspResult.wtl()).GetFormat().aqtl())
		{
			case TextAlignment.Left:
				iThisStateIncrement += 1;
				break;
			case TextAlignment.Center:
				iThisStateIncrement += 0;
				break;
			case TextAlignment.Right:
				iThisStateIncrement += -1;
				break;
			default:
				iThisStateIncrement += 0;
				break;
		}

		// Смещаем положение.
		EditorContext lcvResultPosition = aspResult.wtj().bpvg();
		lcvResultPosition.__n6c9b347fa4507696d6537e42(lcvResultPosition.__n7fde14e6bc13069f581f134e() + iThisStateIncrement * isStateVisible);
	}

	private void DrawBackground(DrawingContext2 narBitmapRenderer, EditorContext lcvPosition)
	{
		var fillBrush = GetContent().aqeg();

		if (fillBrush.borj())
			return;

		ClipRegion sgBounds = new ClipRegion(
			lcvPosition.__n7fde14e6bc13069f581f134e(),
			lcvPosition.__n3e0d2b46ee5544d0a1c75fee(),
			lcvPosition.__n8f46ca9a91c880aa6d72f76f(),
			lcvPosition.__nc0b8d37c6f2aec5ff772d7c5());

		narBitmapRenderer.DrawRectangle(fillBrush, default(Pen), sgBounds);
	}

	/// <summary>
	/// Borders sit outside the rectangle and are drawn left, right, top, bottom; the left and right
	/// passes widen pxLeft and pxRight so top and bottom strokes cover the corners. Example: x 10,
	/// y 20, width 100, height 50, all widths 2: left at x 8 from y 18, length 54; right at x 110;
	/// top at y 18 from x 8, length 104; bottom at y 70.
	/// </summary>
	private void DrawBorder(DrawingContext2 narBitmapRenderer, EditorContext lcvPosition)
	{
		if (!GetContent().aqef())
			return;

		Double pxLeft = lcvPosition.__n7fde14e6bc13069f581f134e();
		Double pxTop = lcvPosition.__n3e0d2b46ee5544d0a1c75fee();

		Double pxBottom = lcvPosition.__n3e0d2b46ee5544d0a1c75fee() + lcvPosition.__nc0b8d37c6f2aec5ff772d7c5();
		Double pxRight = lcvPosition.__n7fde14e6bc13069f581f134e() + lcvPosition.__n8f46ca9a91c880aa6d72f76f();

		Double pxRayTop, pxRayLeft, pxRayRight, pxRayBottom;

		var borFrameBorders = GetContent().aqed();
		var sfbFrameBorders = new gmp(borFrameBorders);

		pxRayLeft = sfbFrameBorders.biiw(BorderSide.Left);
		pxRayRight = sfbFrameBorders.biiw(BorderSide.Right);
		pxRayTop = sfbFrameBorders.biiw(BorderSide.Top);
		pxRayBottom = sfbFrameBorders.biiw(BorderSide.Bottom);

		if (pxRayLeft > 0)
		{
			pxLeft -= pxRayLeft;
			sfbFrameBorders.biiz(narBitmapRenderer, BorderSide.Left, pxLeft, pxTop - pxRayTop, pxBottom - pxTop + pxRayTop + pxRayBottom);
		}
		if (pxRayRight > 0)
		{
			sfbFrameBorders.biiz(narBitmapRenderer, BorderSide.Right, pxRight, pxTop - pxRayTop, pxBottom - pxTop + pxRayTop + pxRayBottom);
			pxRight += pxRayRight;
		}
		if (pxRayTop > 0)
		{
			pxTop -= pxRayTop;
			sfbFrameBorders.bijb(narBitmapRenderer, BorderSide.Top, pxLeft, pxTop, pxRight - pxLeft);
		}
		if (pxRayBottom > 0)
		{
			sfbFrameBorders.bijb(narBitmapRenderer, BorderSide.Bottom, pxLeft, pxBottom, pxRight - pxLeft);
		}
	}

	#endregion
}
