/*
 * Abstract base for document savers. Create picks a concrete writer from the document's data
 * source kind (Table or Stream) and throws NotSupportedException for any other kind. Each
 * overridden save hook calls its base implementation. One hook resolves a minimum writer version,
 * another loads Children from the source dictionary, and Finish2 hands encryption state to the
 * target. GetVersion folds several candidate versions and falls back to PDF_1_4. The free-entry
 * list and AppendChildren are both sized or numbered from Children.
 */
using System.Collections.Generic;
using System.Linq;
using static hug;

#region ContentObject

internal abstract class ContentObject : DocumentSaverBase
{
    PdfVersion? FileFormat;
    PdfVersion? WriterMinimumFileFormat;
    IList<IndirectObject> children;

    internal ContentObject(PdfDocument2 document, ResourceHolder2 options)
        : base(document, options)
    {
    }

    protected IList<IndirectObject> Children
    {
        get => this.children;
        private set => this.children = value;
    }

    protected virtual PdfDictionary GetSource()
    {
        return this.GetContext().__n40a31f4507e2f97af99c23f0();
    }

    internal static ContentObject Create(PdfDocument2 document, ResourceHolder2 options)
    {
        switch (document.ctrc().bpqc())
        {
            case DataSource.Table:
                return new dus(document, options);
            case DataSource.Stream:
                return new StreamDocumentWriter(document, options);
            default:
                throw new System.NotSupportedException();
        }
    }

    protected sealed override bool CanExecute()
    {
        return true;
    }

    protected override void __nbe56ecace5b092369ae7260e()
    {
        // The resolved version is stored for GetVersion. ctss runs only when ResolveVersion
        // returned a sequence and bsto of that version against the settings' bpqi value is at
        // least 0.
        this.WriterMinimumFileFormat = this.ResolveVersion(out Utf8Sequence fileSpecificationDictionary, out int id);

        if (fileSpecificationDictionary is not null && bsto(this.WriterMinimumFileFormat, this.GetSettings().bpqi()) >= 0)
        {
            this.GetContext().ctss(fileSpecificationDictionary, this.WriterMinimumFileFormat.Value, id);
        }

        base.__nbe56ecace5b092369ae7260e();
    }

    protected override void __n261a26a857acbe9fc60148c4()
    {
        this.GetContext().cttj();

        bool saveOriginalValues = this.GetSettings().bpqo();
        // Taken before the base step so the properties object can be stamped with the start time
        // afterwards. It is null when original values are not saved and is used only under the
        // same flag.
        hcd coreProperties = saveOriginalValues ? this.GetContext().ctrj() : null;

        if (this.GetSettings().bpqe())
        {
            this.GetContext().ctto();
        }
        else
        {
            // Null-conditional chain: when cygp is null, nothing runs on this branch.
            this.GetContext().cygp?.czfr.comg().bvry(this.GetContext());
        }

        base.__n261a26a857acbe9fc60148c4();

        if (saveOriginalValues)
        {
            coreProperties.boaj(this.GetStartTime());
            coreProperties.boal(null);
        }

        // Children is assigned only here. ValidateState, ValidateResult, AppendChildren and
        // CreateFreeEntries all read it.
        this.LoadChildren();
    }

    protected override void Finish2()
    {
        aqt encryptionDictionary = this.GetSettings().cyuu;

        // Both stay null when the settings carry no encryption dictionary, and they are then
        // passed to the target as nulls.
        PdfDictionary encryptionReference = null;
        IStreamDecoder fileEncryptionKey = null;

        if (encryptionDictionary is not null)
        {
            encryptionReference = encryptionDictionary.__n40a31f4507e2f97af99c23f0();

            fileEncryptionKey = encryptionDictionary.__n0179d55e95bb6df5799bf4a2(
                this.GetContext().czgj.bfgh(),
                this.GetSettings().bpqi());

            encryptionReference.cpts();

            // FileFormat read from the encryption dictionary is one of the candidates GetVersion
            // folds.
            this.FileFormat = encryptionDictionary.xrb(out Utf8Sequence fileSpecificationDictionary, out int id);

            if (fileSpecificationDictionary is not null && bsto(this.FileFormat, this.GetSettings().bpqi()) >= 0)
            {
                this.GetContext().ctss(fileSpecificationDictionary, this.FileFormat.Value, id);
            }
        }

        this.GetTarget().SetPendingAndBuffer(encryptionReference, fileEncryptionKey);
        base.Finish2();
    }

    protected IndirectObject AttachChild(DocumentHandle trailer)
    {
        if (this.GetTarget().GetPendingInput() is not null)
        {
            // A copy of the pending input is wrapped in a new indirect object and stored under
            // PageNode.crge. Without pending input, null is returned and the trailer is left
            // alone.
            IndirectObject id = IndirectObject.Create(this.GetTarget().GetPendingInput().Copy(false));
            trailer.czfb.__nb21f7d8a568aa40ca8c11689().SetInheritableValue(PageNode.crge, id);
            return id;
        }

        return null;
    }

    protected sealed override void ValidateState()
    {
        ItemHelper.bsqi(this.Children, item => item.cptu());
    }

    protected sealed override void ValidateResult()
    {
        ItemHelper.bsqi(this.Children, item => item.cptw());
    }

    protected sealed override CrossReferenceParser CreateHeader()
    {
        return new CrossReferenceParser(this.GetTarget().GetOwner(), this.GetSettings().bprh());
    }

    protected virtual PdfVersion GetVersion()
    {
        // Nested bstp calls fold five candidates in this order: settings bpqi, context ctrm,
        // FileFormat, WriterMinimumFileFormat, then context ctro. If the folded value is empty,
        // PDF_1_4 is used.
        return bstp(bstp(bstp(bstp(
            this.GetSettings().bpqi(),
            this.GetContext().ctrm()),
            this.FileFormat),
            this.WriterMinimumFileFormat),
            this.GetContext().ctro()).GetValueOrDefault(PdfVersion.PDF_1_4);
    }

    protected override RangeInfo CreateFooter()
    {
        RangeInfo result = new();
        result.SetRange(this.GetVersion());
        CurrentStream.blbx(result);
        return result;
    }

    void LoadChildren()
    {
        using OwnedItemCollection2 tupleEnumerator = this.GetSource().cpub(true);
        this.Children = tupleEnumerator.AsReadOnlyView();
    }

    protected void AppendChildren(IEnumerable<IndirectObject> additionalReferences)
    {
        // Numbering starts at 1, over the existing children followed by the additional references.
        AssignIndices(
            this.Children.Concat(additionalReferences),
            1
        );
    }

    protected List<DrawCommand> CreateFreeEntries(int additionalXRef)
    {
        // The capacity covers entry 0, each child and the extra entries. Entry 0 is added up front
        // as a Free entry with values 0L and 65535.
        return new((1 + this.Children.Count) + additionalXRef) { new(0, new(EntryKind2.Free, 0L, 65535)) };
    }
}
#endregion
