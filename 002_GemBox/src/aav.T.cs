/*
 * Offers ApplyStroke overloads on IGraphicsBuilder that build an Operation from a store, plus an
 * optional width and brushes. The Operation goes to CloneWith, or to CloneWithOptions when
 * ProcessingOptions are given.
 */
using System;

internal static class StrokeExtensions2
{
	/// <summary>
	/// When no store is passed, the one from PresetRegistry.GetPreset04 is used. The options
	/// overload without a store does the same.
	/// </summary>
	public static IGraphicsBuilder ApplyStroke(this IGraphicsBuilder root)
		=> ApplyStroke(root, PresetRegistry.GetPreset04());

	public static IGraphicsBuilder ApplyStroke(this IGraphicsBuilder root, PdfStore store)
		=> root.CloneWith(new Operation(store));

	/// <summary>
	/// This file checks neither width nor brushes; they go straight to the matching Operation
	/// constructor.
	/// </summary>
	public static IGraphicsBuilder ApplyStroke(this IGraphicsBuilder root, PdfStore store, float width)
		=> root.CloneWith(new Operation(store, width));

	public static IGraphicsBuilder ApplyStroke(this IGraphicsBuilder root, PdfStore store, ReadOnlyMemory<Brush2> brushes)
		=> root.CloneWith(new Operation(store, brushes));

	public static IGraphicsBuilder ApplyStroke(this IGraphicsBuilder root, PdfStore store, float width, ReadOnlyMemory<Brush2> brushes)
		=> root.CloneWith(new Operation(store, width, brushes));

	public static IGraphicsBuilder ApplyStroke(this IGraphicsBuilder root, ProcessingOptions options)
		=> ApplyStroke(root, PresetRegistry.GetPreset04(), options);

	/// <summary>
	/// These overloads mirror the ones above one for one and differ only in calling
	/// CloneWithOptions with the options.
	/// </summary>
	public static IGraphicsBuilder ApplyStroke(this IGraphicsBuilder root, PdfStore store, ProcessingOptions options)
		=> root.CloneWithOptions(new Operation(store), options);

	public static IGraphicsBuilder ApplyStroke(this IGraphicsBuilder root, PdfStore store, float width, ProcessingOptions options)
		=> root.CloneWithOptions(new Operation(store, width), options);

	public static IGraphicsBuilder ApplyStroke(this IGraphicsBuilder root, PdfStore store, ReadOnlyMemory<Brush2> brushes, ProcessingOptions options)
		=> root.CloneWithOptions(new Operation(store, brushes), options);

	public static IGraphicsBuilder ApplyStroke(this IGraphicsBuilder root, PdfStore store, float width, ReadOnlyMemory<Brush2> brushes, ProcessingOptions options)
		=> root.CloneWithOptions(new Operation(store, width, brushes), options);
}
