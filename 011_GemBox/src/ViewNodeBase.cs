/*
 * Base for objects backed by a Source data node, exposing an owner document through the node's
 * owning dictionary and a cached color value; the static helpers prepare nodes for use in a target
 * document.
 */
#nullable disable

internal abstract class ViewNodeBase : ObjectBase
{
    private ColorValue cachedValue;

    protected ViewNodeBase() { }

    private protected abstract ViewNodeBase CreateChildFor(PdfDocument document);

    internal virtual bool IsDetached()
    {
        return false;
    }

    internal virtual ColorValue GetCachedValue()
    {
        return cachedValue;
    }

    internal virtual void SetCachedValue(ColorValue value)
    {
        cachedValue = value;
    }

    public PdfDocument Owner
    {
        // Null when the node is detached or its source has no owning dictionary.
        get => IsDetached() ? null : (PdfDocument)Source.OwningDictionary?.cfcv;
    }

    internal ViewNodeBase GetChildFor(PdfDocument document)
    {
        return CreateChildFor(document);
    }

    internal DataNode2 EnsureWritable()
    {
        EnsureWritable((DataNode2)Source);
        return Source;
    }

    internal static bool MoveTo(DataNode2 node, PdfDocument target, bool ensureWritable, out DataNode2 result)
    {
        if (ensureWritable)
            EnsureWritable(node);

        PdfDocument current = (PdfDocument)node.OwningDictionary?.cfcv;
        // Returns false when no copy is made: the node already belongs to target, or it has no
        // owner and is simply assigned to target.
        if (ReferenceEquals(current, target))
        {
            result = node;
            return false;
        }

        if (current == null)
        {
            target.GetNativeDictionary().AssignDictionaryOwner(node.ParentObject ?? node);
            result = node;
            return false;
        }

        // A node owned by another document is brought in through a link from that document; the
        // result, or its parent object, is given target as owner, and true is returned.
        result = target.CreateLink(current).kun(node);
        target.GetNativeDictionary().AssignDictionaryOwner(result.ParentObject ?? result);
        return true;
    }

    private static void EnsureWritable(DataNode2 node)
    {
        if (node.__naf5656e6cf3187def325bf9a())
            return;

        DataNode2 parent = node.Parent;
        if (parent == null)
        {
            // A node without a parent is made into an indirect object instead.
            IndirectObject.Create((PdfValue)node);
            return;
        }

        if (!parent.__naf5656e6cf3187def325bf9a() && !parent.IsReadOnly)
            ((ObjectSource)parent).__n83f2e2beca92e4562edb4829(node);
    }
}
