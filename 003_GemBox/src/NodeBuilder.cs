/// <summary>
/// Wraps an fwp.bdzu result in an hjq lookup, builds a ChunkChain for value from it, and returns
/// the lookup.
/// </summary>
internal
sealed class NodeBuilder{public static IChunkLookup Create(SectorPosition
worksheet, StreamEntryLoader
owner, DefaultMessage
area, int
value){IChunkLookup src=new hjq(fwp.bdzu(worksheet,owner.__n741fd0f66809f5cd9de2d3d4(area.batz(), -1)));new ChunkChain(worksheet,owner.__n741fd0f66809f5cd9de2d3d4(value, -1),src);return src;}}
