/*
 * Wraps a PDF redaction annotation over its dictionary. Static descriptors name the entries it
 * reads and writes, and the static constructor registers a factory with DataSource2 that builds
 * this type from a dictionary. Detach gathers the regions to process, runs four page-level passes
 * over them and stamps the appearance form into the page content. It then removes the popup and
 * the annotation itself. CopyFrom copies the entries directly when both annotations share a
 * document, and clones them through the target document's cloner otherwise.
 */
using System;
using System.Collections.Generic;

internal sealed partial class RedactionAnnotation : AnnotationBase
{
    private static readonly PdfKeyDescriptor ArrayEntryInfo;
    private static readonly PdfKeyDescriptor StreamEntryInfo;
    private static readonly PdfKeyDescriptor StringEntryInfo;
    private static readonly PdfKeyDescriptor BooleanEntryInfo;
    private static readonly PdfKeyDescriptor ColorArrayEntry;
    private static readonly PdfKeyDescriptor BorderArrayEntry;
    private static readonly PdfKeyDescriptor FlagsArrayEntry;

    /// <summary>
    /// appearance and childList are created on first use by GetAppearance and GetChildren.
    /// </summary>
    private gmh appearance;
    private gqm childList;

    static RedactionAnnotation()
    {
        ArrayEntryInfo = new PdfKeyDescriptor(ResourceStrings.GetString(-1864697561), PdfObjectType2.Array, 421, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        StreamEntryInfo = new PdfKeyDescriptor(ResourceStrings.GetString(-1864696055), PdfObjectType2.Stream, 421, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        StringEntryInfo = new PdfKeyDescriptor(ResourceStrings.GetString(-1864695952), PdfObjectType2.String, 421, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        BooleanEntryInfo = new PdfKeyDescriptor(ResourceStrings.GetString(-1864695954), PdfObjectType2.Boolean, 421, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        ColorArrayEntry = new PdfKeyDescriptor(ResourceStrings.GetString(-1865088491), PdfObjectType2.Array, 0, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        BorderArrayEntry = new PdfKeyDescriptor(ResourceStrings.GetString(-1864695983), PdfObjectType2.Array, 0, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        FlagsArrayEntry = new PdfKeyDescriptor(ResourceStrings.GetString(-1864695993), PdfObjectType2.Array, 0, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

        // Registers the dictionary-to-annotation factory once, when the type is first initialised.
        DataSource2.bnmd(TypeFactory.axri<RedactionAnnotation>(dictionary => new RedactionAnnotation(dictionary)));
    }

    private RedactionAnnotation(PdfDictionary dictionary) : base(dictionary)
    {
    }

    internal static RedactionAnnotation Create(BoundingBox2 rectangle)
    {
        // The new dictionary gets the Redact flag and the rectangle before the annotation is
        // returned.
        var result = new RedactionAnnotation(PdfDictionary.Create());
        result.__n261a26a857acbe9fc60148c4(rectangle);
        return result;
    }

    private protected override void __n261a26a857acbe9fc60148c4(BoundingBox2 rectangle)
    {
        this.ccyk(AnnotationFlagKind.Redact);
        this.ccyp(rectangle);
    }

    public override AnnotationFlagKind __n9cedaf476ab082294e24ed55()
    {
        return AnnotationFlagKind.Redact;
    }

    public gmh GetAppearance()
    {
        return this.appearance ?? (this.appearance = new gmh(this));
    }

    private protected override AnnotationBase2 GetAppearanceDictionary()
    {
        return this.GetAppearance();
    }

    public EntryCollectionBase<Quad> GetChildren()
    {
        // Wraps the array resolved for ArrayEntryInfo and caches the list after the first call.
        return this.childList ?? (this.childList = new gqm(Resolver.bkum((CidSystemInfoBase)this, ArrayEntryInfo), this));
    }

    internal DoubleRect GetFirstChild()
    {
        // Reads childList directly, so GetChildren must have run first.
        return this.childList.buhk();
    }

    internal Quad BuildAppearance(bool exact)
    {
        DoubleRect rectangle;
        // wideMargin is true when the appearance's bjys() has a value; the out rectangle is
        // discarded.
        return this.BuildAppearanceCore(exact, this.GetAppearance().bjys().HasValue, out rectangle);
    }

    internal Quad BuildAppearanceCore(bool exact, bool wideMargin, out DoubleRect rectangle)
    {
        rectangle = (DoubleRect)this.ccym();

        if (!exact)
        {
            // Non-exact regions call bfmh with -1.5 when wideMargin is set, else -0.75; exact
            // regions keep the annotation rectangle unchanged.
            rectangle.bfmh(-(wideMargin ? 1.5 : 0.75));
        }

        return new Quad(rectangle);
    }

    internal void SetAction(FormXObject form)
    {
        // Stores the form's raw stream, or null when no form is given.
        this.ccyg.SetInheritableValue(StreamEntryInfo, form != null ? form.__n40a31f4507e2f97af99c23f0().GetRawStream() : null);
    }

    internal void SetContents(ByteSequence contents)
    {
        this.ccyg.SetInheritableValue(StringEntryInfo, contents);
    }

    internal void SetFlag(BoolFlag flag)
    {
        this.ccyg.SetInheritableValue(BooleanEntryInfo, flag);
    }

    internal PdfArray GetFlagsArray()
    {
        return (PdfArray)this.ccyg.GetInheritableValue(FlagsArrayEntry);
    }

    internal void SetFlagsArray(PdfArray array)
    {
        this.ccyg.SetInheritableValue(FlagsArrayEntry, array);
    }

    internal PdfArray GetColorArray()
    {
        return (PdfArray)this.ccyg.GetInheritableValue(ColorArrayEntry);
    }

    internal void SetColorArray(PdfArray array)
    {
        this.ccyg.SetInheritableValue(ColorArrayEntry, array);
    }

    internal PdfArray GetBorderArray()
    {
        return (PdfArray)this.ccyg.GetInheritableValue(BorderArrayEntry);
    }

    internal void SetBorderArray(PdfArray array)
    {
        this.ccyg.SetInheritableValue(BorderArrayEntry, array);
    }

    public void Detach()
    {
        PdfPage page = this.czao;
        EntryCollectionBase<Quad> children = this.GetChildren();
        IList<Quad> regions;

        // With no child quads, the region list is a single non-exact quad built from the
        // annotation rectangle.
        if (children.Count <= 0)
        {
            regions = new Quad[] { this.BuildAppearance(false) };
        }
        else
        {
            regions = children;
        }

        // The four passes receive the same page and regions in this order, and only afterwards
        // does ApplyRect stamp the form into the page content.
        PathGroupFinder.bzla(page, regions);
        fto.beif(page, regions);
        dje_zN44WRZWMPX79LNA8UHF8NC88U6RAGN3UEY3PYGGWNKD6CY2_ejd.cumj(page, regions);
        OverlapFilter.RemoveOverlapping(page, regions);
        this.ApplyRect(page.GetContent());

        AnnotationCollection2 annotations = page.GetAnnotations();
        Annotation popup = this.audi();

        // The popup is unlinked with audj(null) before it leaves the collection, and the
        // annotation itself is removed last.
        if (popup != null)
        {
            this.audj(null);
            annotations.Remove(popup);
        }

        annotations.Remove(this);
    }

    internal void ApplyRect(AnchoredShape content)
    {
        // The appearance is updated before bles() is read; when there is no form, the content is
        // left untouched.
        this.GetAppearance().UpdateAppearance(false);
        FormXObject form = this.bles();

        if (form == null)
        {
            return;
        }

        BoundingBox2 rectangle = this.ccym();
        // The form is added to the content under ContentId.arum, and its qhk is set to Matrix.byjh
        // of the rectangle's aial() and aiam().
        content.csks().cpxj().csks().cpxn((PdfObjectBase)form, ContentId.arum).qhk = Matrix.byjh(rectangle.aial(), rectangle.aiam());
    }

    internal override Annotation CreateInstance(BoundingBox2 rectangle)
    {
        return Create(rectangle);
    }

    internal override void CopyFrom(Annotation annotation)
    {
        // Base entries are copied first, then the redaction-specific ones.
        base.CopyFrom(annotation);
        this.CopyEntriesFrom((RedactionAnnotation)annotation);
    }

    private void CopyEntriesFrom(RedactionAnnotation source)
    {
        PdfArray children = (PdfArray)source.ccyg.GetInheritableValue(ArrayEntryInfo);
        PdfArray colors = source.GetColorArray();
        PdfArray borders = source.GetBorderArray();
        PdfArray flags = source.GetFlagsArray();
        PdfDocument2 document = this.czan;

        // Within one document, the arrays are copied with cpuf(true). Across documents, each array
        // goes through the target document's ctqq cloner and then cpuf(false), and the form is
        // resolved into the target document.
        if (ReferenceEquals(document, source.czan))
        {
            if (children != null)
            {
                this.ccyg.SetInheritableValue(ArrayEntryInfo, children.cpuf(true));
            }

            this.SetAction(source.bles());

            if (colors != null)
            {
                this.SetColorArray((PdfArray)colors.cpuf(true));
            }

            if (borders != null)
            {
                this.SetBorderArray((PdfArray)borders.cpuf(true));
            }

            if (flags != null)
            {
                this.SetFlagsArray((PdfArray)flags.cpuf(true));
            }
        }
        else
        {
            CloneOptions2 cloner = document.ctqq;

            if (children != null)
            {
                this.ccyg.SetInheritableValue(ArrayEntryInfo, cloner.cfhz((DataSource2)children).cpuf(false));
            }

            this.SetAction((FormXObject)source.bles()?.ResolveIndirect(document));

            if (colors != null)
            {
                this.SetColorArray((PdfArray)cloner.cfhz((DataSource2)colors).cpuf(false));
            }

            if (borders != null)
            {
                this.SetBorderArray((PdfArray)cloner.cfhz((DataSource2)borders).cpuf(false));
            }

            if (flags != null)
            {
                this.SetFlagsArray((PdfArray)cloner.cfhz((DataSource2)flags).cpuf(false));
            }
        }

        // The string and boolean entries pass over as the source's values in both cases, without
        // cpuf or the cloner.
        this.ccyg.SetInheritableValue(StringEntryInfo, source.ccyg.GetInheritableValue(StringEntryInfo));
        this.ccyg.SetInheritableValue(BooleanEntryInfo, source.ccyg.GetInheritableValue(BooleanEntryInfo));
    }
}
