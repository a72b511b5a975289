/*
 * When visited, registers an importer, an image service and a host service in an ImageCache store;
 * the first two are paired with the shared NameListProvider instance.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

internal sealed class ServiceRegistrar4 : IContentVisitor
{
    public ServiceRegistrar4()
    {
    }

    public void Visit(ImageCache cache)
    {
        cache.GetStore().aioj(NameListProvider.GetInstance(), new StreamImporter2());
        cache.GetStore().aioi(NameListProvider.GetInstance(), new ImageService());
        cache.GetStore().aiol(new HostService());
    }
}
