/// <summary>
/// Base class that holds a RenderChain for its subclasses; the indexer simply calls the abstract
/// OpenStream with the given source.
/// </summary>
internal abstract class TableStreamProvider {
    private protected readonly RenderChain renderChain;
    protected TableStreamProvider(RenderChain chain) {
        renderChain = chain;
    }
    public System.IO.Stream this[IRenderSource source] => this.OpenStream(source);
    protected abstract System.IO.Stream OpenStream(IRenderSource source);
}
