/*
 * Returns a wrapped path, first filling in its bounds from its points when they are still default;
 * the decode context is not used.
 */
using System.Buffers;
using System.IO.Compression;
using System.Numerics;


internal sealed class LazyValueProvider : InstructionDecoder
{
	public LazyValueProvider(PathShape packageData)
	{
		
		this.path = packageData;
	}
	
	public override PathShape __n934b6dabb50a543883a5c2de(DecodeContext context)
	{
		
		if (path.GetBounds() == default)
			path.SetBounds(BoundingBox5.bqld(path.GetPoints()));

		return path;
	}
	
	private PathShape path;
}
