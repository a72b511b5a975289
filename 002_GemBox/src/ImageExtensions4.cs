/*
 * Both overloads return a clone of the builder with a new bub built from spacing; the second also
 * passes options.
 */
using System.Windows;
using SkiaSharp;

internal static class ImageExtensions4
{
public static IGraphicsBuilder WithSpacing(this IGraphicsBuilder tiling, float spacing) => tiling.CloneWith(new bub(spacing));

public static IGraphicsBuilder WithSpacing(this IGraphicsBuilder tiling, float spacing, ProcessingOptions options) => tiling.CloneWithOptions(new bub(spacing), options);

}
