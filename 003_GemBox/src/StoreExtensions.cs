/// <summary>
/// Helpers around PDF names and values. TryLoad and TrySave look a name up in EntryApplier.aafk;
/// when a store is registered they read or write that entry of the graphics state cache, and for
/// unknown names they return false (TryLoad also yields a null value). Both throw on a null cache
/// or name. GetFlattened calls czfm() on array values before returning them. ResolveHandle returns
/// scalar values unchanged and passes others through dtq.arot with the container's paint style.
/// </summary>
internal static class StoreExtensions
{
    public static bool TryLoad(this GraphicsStateCache cache, PdfName name, out Value2 value)
    {
        ArgumentGuard.ThrowIfNull(cache, StringTable.GetLabel(-535590226));
        ArgumentGuard.ThrowIfNull(name, StringTable.GetLabel(-535549582));
        IGeometryStore store;
        if (EntryApplier.aafk.TryGetValue(name, out store))
        {
            value = store.GetNode(cache);
            return true;
        }
        value = Value2.GetNull();
        return false;
    }
    public static bool TrySave(this GraphicsStateCache cache, PdfName name, Value2 value)
    {
        ArgumentGuard.ThrowIfNull(cache, StringTable.GetLabel(-535590226));
        ArgumentGuard.ThrowIfNull(name, StringTable.GetLabel(-535549582));
        IGeometryStore store;
        if (EntryApplier.aafk.TryGetValue(name, out store))
        {
            store.SetNode(cache, value);
            return true;
        }
        return false;
    }
    public static Value2 GetFlattened(this ImageRef image)
    {
        Value2 value = image.btrc();
        if (value.GetUnderlying() == PdfObjectType.Array)
        {
            ((PdfArray2)(object)value).czfm();
        }
        return value;
    }
    internal static Value2 ResolveHandle(Value2 value, IShapeContainer container)
    {
        ArgumentGuard.ThrowIfNull(value, StringTable.GetLabel(-535592758));
        if (value.IsScalar())
        {
            return value;
        }
        ICollectionItem result;
        dtq.arot((ICollectionItem)(object)value, container.GetPaintStyle(), false, out result);
        return result;
    }
}
