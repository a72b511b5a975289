/*
 * Base for a font file holding several faces; derived types supply Initialize, the count and
 * GetItem, which the indexer calls. Embedding is always allowed, and validity and the URI come
 * from FontFile2.
 */
using System;
using System.Runtime.CompilerServices;

internal abstract class FontCollection : FontFile2
{
    public abstract void Initialize();

    public abstract int GetCount();

    protected abstract FontFaceBase GetItem(int index);

    protected FontCollection()
    {
    }

    [SpecialName]
    public sealed override bool AllowsEmbedding()
    {
        return true;
    }

    [SpecialName]
    public sealed override bool IsValid()
    {
        return base.IsValid();
    }

    [SpecialName]
    public sealed override Uri GetUri()
    {
        return base.GetUri();
    }

    public FontFaceBase this[int index] => GetItem(index);
}
