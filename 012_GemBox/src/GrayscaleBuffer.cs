/// <summary>
/// Builds a descriptor around a clone of the incoming command list with new export settings,
/// applies preset 08 to each of its elements, reports layer order 1, and on release disposes the
/// descriptor and both buffers when they are set.
/// </summary>
internal sealed class GrayscaleBuffer<T> : StripWriter<T> where T : unmanaged, IElement<T>
{
    public GrayscaleBuffer(CommandList<T> commands, MemoryAllocatorBase allocator, RenderContext context, TagDirectory tags) : base(commands, allocator, context, tags)
    {
        descriptor = new BufferDescriptor<T>(context, new ExportSettings(), new CommandList<T>[] { commands.Clone() });
        ElementVisitor.ForEachElement<T>(descriptor, element => ElementStyler.ApplyPreset(element, StandardPresets.GetPreset08()));
    }
    public override int LayerOrder()
    {
        return 1;
    }
    protected override void ReleaseResources(bool disposing)
    {
        descriptor?.Dispose();
        auxiliaryBuffer?.Dispose();
        scratchBuffer?.Dispose();
    }
}
