/*
 * Exposes a resource tree, tiles and quantization tables, and must be disposed.
 */
using System;

internal interface IDocumentResources2 : IDisposable
{
	JpegColorTransform GetResourceTree();

	ITileSource[] GetTiles();

	QuantTable[] GetAnnotations();
}
