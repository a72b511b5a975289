/*
 * Holds an image, a transform matrix and options for a transform step, checking the image and
 * rejecting a degenerate matrix at construction. CreateProcessor passes this object, together with
 * the render context, buffer and placement, to a TransformProcessor.
 */
using System.Numerics;

internal sealed class MatrixTransformFactory : ImageProcessor2
{
	private readonly IScalarSource __image;

	private readonly Matrix4x4 __transform;

	private readonly Handle __options;

	public MatrixTransformFactory(Matrix4x4 transform, IScalarSource image, Handle options)
	{
		Guard.NotNull(image, StringResources.GetString(1104309537));
		Guard.Validate(image, StringResources.GetString(1104309537));

		// A degenerate matrix throws InvalidMatrixException before any field is set.
		if (MatrixMath.IsDegenerate(transform))
		{
			throw new InvalidMatrixException(StringResources.GetString(1104309837));
		}

		__image = image;
		__transform = transform;
		__options = options;
	}

	public IScalarSource GetImage() => __image;

	public Matrix4x4 GetTransform() => __transform;

	public Handle GetOptions() => __options;

	public override ImageProcessorResult<TPixel> CreateProcessor<TPixel>(RenderContext context, BufferDescriptor<TPixel> buffer, Placement placement) =>
		new TransformProcessor<TPixel>(context, this, buffer, placement);
}
