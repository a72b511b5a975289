/*
 * Acts as a storage part kept as a stream, built around a CrossReferenceStream held in zej. The
 * stream exists at once only when the part is constructed for writing. When reading, Initialize
 * builds it from czab inside two scopes opened on aoek(). WriteBody records the offset to a
 * previous part, then saves and applies the stream, and finally writes its document. AppendEntry
 * and GetEntry add and look up cross-reference entries by index.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal sealed partial class PackageStreamPart : EmfStreamPartBase
{
    internal PackageStreamPart(ExecutionState a, StreamState b) : base(a, b)
    {
        // A part made for reading has a null zej until Initialize runs, so Header and Writer
        // return null before that.
        if (b == StreamState.Writing)
        {
            zej = new CrossReferenceStream(this);
        }
    }

    [SpecialName]
    public override StorageKind Kind()
    {
        return StorageKind.Stream;
    }

    public override ResultCollection Header
    {
        get
        {
            return zej?.GetTable();
        }
    }

    protected override IReferenceProvider WriterRef
    {
        get
        {
            return Writer;
        }
    }

    public CrossReferenceStream Writer
    {
        get
        {
            return zej;
        }
    }

    [SpecialName]
    internal override ICollection<PdfName> ContentTypes()
    {
        return CrossReferenceStream.ObjectIdSet;
    }

    protected override EmfStreamPartBase CreateReader()
    {
        return new PackageStreamPart(czae(), StreamState.Reading);
    }

    protected override void Initialize()
    {
        var z = new dje_zX6YKES8R2ND7PS7GHYMBN9ESV4QLPXBH277LX8BB_ejd(this);
        using (czae().aoek().bxup(z))
        using (czae().aoek().bxuq())
        {
            zej = czab(czae().aoek().bhut(), z, true);
        }
    }

    protected override long WriteBody(DocumentWriter a)
    {
        if (dets != null)
        {
            // The value passed is dets.czas() minus czae().aoen().qsy(), so the previous position
            // is stored relative to that base and not as an absolute value.
            zej.WritePrev(dets.czas() - czae().aoen().qsy());
        }

        // Save must come before Apply, and Apply runs inside the bxuq() scope. Only after both
        // does the document get written.
        zej.Save();

        using (czae().aoek().bxuq())
        {
            zej.Apply();
        }

        using (a.pch(true))
        {
            return a.pcj(zej.GetDocument().ddxy.detv);
        }
    }

    internal void AppendEntry(ResultCollection a, int b)
    {
        if (b < 0)
        {
            // A negative index means "use the collection's own index" from aofh(), and that
            // resolved value is also what gets passed to czbi.
            b = a.aofh();
        }

        zej.SetTable(a, b);
        czbi(b);
    }

    protected override PdfCrossReference GetEntry(int a)
    {
        XRefEntry b;
        if (!zej.TryGetEntry(a, out b))
        {
            // An index that has no entry in the stream gives null instead of an exception.
            return null;
        }

        return new PdfCrossReference(this, a, b);
    }

    internal override DependencyRecalcBase CreateChild(dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd a, ExecutionState b)
    {
        return new PageLayoutPass(a, b);
    }
}
