/*
 * A content element that pairs an image with the transform handed to its base; a null image throws
 * ArgumentNullException.
 */
using System;
using System.Numerics;

internal sealed class ImageBrush : ContentElement
{
	private readonly DisposableMeasure image;

	public ImageBrush(DisposableMeasure a, Matrix3x2 b)
		: base(b)
	{
		image = a ?? throw new ArgumentNullException(ResourceStrings.GetString(-1865249549));
	}

	public DisposableMeasure GetImageSource()
	{
		return image;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override ContentKind GetKind()
	{
		return ContentKind.Image;
	}

	/// <summary>
	/// The element's own transform is combined into a through PrependMultiply. Then (0,0) and (1,1)
	/// are mapped through the result, so the bounds span the transformed unit square.
	/// </summary>
	public ImageItem GetTransformedBounds(Matrix3x2 a)
	{
		Matrix3x2 transform = bawd();
		MatrixExtensions.PrependMultiply(ref a, in transform);

		var origin = new Vector2(0, 0);
		Vector2 startPoint = MatrixExtensions.ntd(in a, in origin);

		var unit = new Vector2(1, 1);
		Vector2 endPoint = MatrixExtensions.ntd(in a, in unit);

		return new ImageItem(new Bounds(startPoint, endPoint), GetImageSource());
	}
}
