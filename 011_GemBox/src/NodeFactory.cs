/*
 * Abstract factory that reports an output type and builds image-source nodes from content sources.
 */
using System;

internal abstract class NodeFactory
{
	public abstract Type GetOutputType();

	public abstract IImageSource CreateNode(IContentSource2 source);
}
