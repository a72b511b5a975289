/*
 * Extension overloads that return a builder cloned with a PixelSize operator. Without explicit
 * sizes they use width 10 and height 15, and the overloads taking options go through
 * CloneWithOptions.
 */
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

internal static class SequenceExtensions
{
	public static IGraphicsBuilder ApplyRange(this IGraphicsBuilder builder) => ApplyRange(builder, 10, 15);

	public static IGraphicsBuilder ApplyRange(this IGraphicsBuilder builder, ProcessingOptions options) => ApplyRange(builder, 10, 15, options);

	public static IGraphicsBuilder ApplyRange(this IGraphicsBuilder builder, int width, int height) => builder.CloneWith((ContentOperator)new PixelSize(width, height));

	public static IGraphicsBuilder ApplyRange(this IGraphicsBuilder builder, int width, int height, ProcessingOptions options) => builder.CloneWithOptions((ContentOperator)new PixelSize(width, height), options);
}
