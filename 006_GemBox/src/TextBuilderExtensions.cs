/*
 * Overloads of AddTextBlock fill in defaults and funnel into the last two methods, which wrap
 * everything in a ProcessorContext and pass it to the canvas. A missing ViewTransform comes from
 * PaintHelper.bkmf(canvas). A Color2 becomes a Fill through RotationMasks.Create. A NodeSeed with
 * a Coordinate becomes an ItemNodeList, with the position converted to Vector2 and passed to bhzb.
 * A fill or shape that is not given is passed on as null.
 */
using System.Numerics;

internal static class TextBuilderExtensions
{
	public static Canvas2 AddTextBlock(this Canvas2 canvas, string text, NodeSeed seed, Color2 color, Coordinate position)
	{
		return canvas.AddTextBlock(PaintHelper.bkmf(canvas), text, seed, color, position);
	}

	public static Canvas2 AddTextBlock(this Canvas2 canvas, ViewTransform transform, string text, NodeSeed seed, Color2 color, Coordinate position)
	{
		// The casts select the overload that takes both a Fill and a TransformedShape.
		return canvas.AddTextBlock(transform, text, seed, (Fill)RotationMasks.Create(color), (TransformedShape)null, position);
	}

	public static Canvas2 AddTextBlock(this Canvas2 canvas, ItemNodeList items, string text, Color2 color)
	{
		return canvas.AddTextBlock(items, text, (Fill)RotationMasks.Create(color), (TransformedShape)null);
	}

	public static Canvas2 AddTextBlock(this Canvas2 canvas, string text, NodeSeed seed, Fill fill, Coordinate position)
	{
		return canvas.AddTextBlock(PaintHelper.bkmf(canvas), text, seed, fill, position);
	}

	public static Canvas2 AddTextBlock(this Canvas2 canvas, string text, NodeSeed seed, TransformedShape shape, Coordinate position)
	{
		return canvas.AddTextBlock(PaintHelper.bkmf(canvas), text, seed, shape, position);
	}

	/// <summary>
	/// Builds the ItemNodeList here and leaves the default transform to the items overload it
	/// calls.
	/// </summary>
	public static Canvas2 AddTextBlock(this Canvas2 canvas, string text, NodeSeed seed, Fill fill, TransformedShape shape, Coordinate position)
	{
		ItemNodeList list = new ItemNodeList(seed);
		list.bhzb((Vector2)position);
		ItemNodeList items = list;
		return canvas.AddTextBlock(items, text, fill, shape);
	}

	public static Canvas2 AddTextBlock(this Canvas2 canvas, ItemNodeList items, string text, Fill fill)
	{
		// Null stands for the shape this overload does not take; the next overload does the same
		// for the fill.
		return canvas.AddTextBlock(PaintHelper.bkmf(canvas), items, text, fill, null);
	}

	public static Canvas2 AddTextBlock(this Canvas2 canvas, ItemNodeList items, string text, TransformedShape shape)
	{
		return canvas.AddTextBlock(PaintHelper.bkmf(canvas), items, text, null, shape);
	}

	public static Canvas2 AddTextBlock(this Canvas2 canvas, ItemNodeList items, string text, Fill fill, TransformedShape shape)
	{
		return canvas.AddTextBlock(PaintHelper.bkmf(canvas), items, text, fill, shape);
	}

	public static Canvas2 AddTextBlock(this Canvas2 canvas, ViewTransform transform, string text, NodeSeed seed, TransformedShape shape, Coordinate position)
	{
		return canvas.AddTextBlock(transform, text, seed, null, shape, position);
	}

	public static Canvas2 AddTextBlock(this Canvas2 canvas, ViewTransform transform, string text, NodeSeed seed, Fill fill, Coordinate position)
	{
		return canvas.AddTextBlock(transform, text, seed, fill, null, position);
	}

	/// <summary>
	/// Builds the same positioned ItemNodeList, but creates the context directly with the given
	/// transform.
	/// </summary>
	public static Canvas2 AddTextBlock(this Canvas2 canvas, ViewTransform transform, string text, NodeSeed seed, Fill fill, TransformedShape shape, Coordinate position)
	{
		ItemNodeList list = new ItemNodeList(seed);
		list.bhzb((Vector2)position);
		ItemNodeList items = list;
		return canvas.__n06625523b0600d6e1f3bf54b(new ProcessorContext(transform, items, text, fill, shape, null));
	}

	public static Canvas2 AddTextBlock(this Canvas2 canvas, ViewTransform transform, ItemNodeList items, string text, Fill fill, TransformedShape shape)
	{
		return canvas.__n06625523b0600d6e1f3bf54b(new ProcessorContext(transform, items, text, fill, shape, null));
	}
}
