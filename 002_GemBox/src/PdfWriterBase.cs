/*
 * Writes a PDF document in two phases. WriteDocument stamps the save time, applies a pending
 * signature when document.bpau() is true, creates the writer, updates the document id and
 * producer, then writes the trailer. CompleteWrite later signs, flushes and optionally closes. On
 * the signing path the writer is a byte-range stream from the signature field, which SignDocument
 * casts back to fill in the signature. Static helpers number indirect objects, group them into
 * object-stream batches and record cross-reference entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Pdf;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Objects;

internal abstract class PdfWriterBase : PdfWriterCore2 {
    private readonly PdfDocument document;

    private PdfWriter writer;

    /// <summary>
    /// Set once at the start of WriteDocument, so the signing date applied in ApplySignature
    /// matches this save.
    /// </summary>
    private DateTimeOffset saveTime;

    #region Debug checks

    /// <summary>
    /// Calls to these checks are left out unless the DEBUG symbol is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    protected abstract void DebugCheckBeforeSave();

    [System.Diagnostics.Conditional("DEBUG")]
    protected abstract void DebugCheckAfterSave();

    #endregion

    internal PdfWriterBase(PdfDocument document, DocumentContext context)
        : base(context) {
        this.document = document;
    }

    #region Methods

    protected PdfDocument GetDocument() => this.document;

    protected PdfSaveOptions GetSaveOptions() => this.GetDocument().SaveOptions;

    protected PdfWriter Writer {
        get => this.writer;
        private set => this.writer = value;
    }

    protected DateTimeOffset GetSaveTime() => this.saveTime;

    private void SetSaveTime(DateTimeOffset value) => this.saveTime = value;

    /// <summary>
    /// The order matters: ApplySignature reads the save time set just before it, and WriteTrailer
    /// uses the Writer created in PrepareIdentityAndInfo.
    /// </summary>
    protected sealed override void WriteDocument() {
        this.SetSaveTime(DateTimeOffset.Now);
        if (this.document.bpau()) this.ApplySignature();
        this.PrepareIdentityAndInfo();
        this.WriteTrailer();
    }

    protected virtual void PrepareIdentityAndInfo() {
        this.Writer = this.CreateWriter();

        // With UpdateId, a document without an Id gets a new one, while an existing Id has only
        // its Modification part replaced. Without UpdateId, an Id is still created when encryption
        // is set and none exists.
        if (this.GetSaveOptions().UpdateId) {
            var guid = Guid.NewGuid();
            if (this.document.Id is null)
                this.document.SetId(guid);
            else
                this.document.Id.Modification = guid;
        }
        else if (this.GetSaveOptions().Encryption is not null && this.document.Id is null)
            this.document.SetId(Guid.NewGuid());

        if (this.GetSaveOptions().UpdateProducerInformation) {
            var text = ComponentInfo.bkwa();
            // The producer is assigned only when it differs, so an equal value is left untouched.
            if ((string)this.document.Info.Producer != text)
                this.document.Info.Producer = text;
        }
    }

    protected virtual void WriteTrailer() {
        this.Writer.SetSecurityHandler(this.antl().GetSecurityHandler());
    }

    private PdfWriter CreateWriter() {
        var settings = this.GetSaveOptions().CreateWriterSettings();
        if (!this.document.bpau())
            return new PdfWriter(this.antl().GetSource(), settings);
        else
            return this.document.Form.GetSignatureField().Value.CreateByteRangeStream(this.antl().GetSource(), settings);
    }

    /// <summary>
    /// Signing runs before the flush, and the document is closed only when CloseOutput is set.
    /// </summary>
    protected sealed override void CompleteWrite() {
        if (this.document.bpau())
            this.SignDocument();
        this.antl().GetSource().Flush();
        if (this.GetSaveOptions().CloseOutput)
            this.document.Close();
    }

    protected virtual void ApplySignature() {
        var signatureField = this.document.Form.GetSignatureField();
        signatureField.Value.ApplySigningDate(this.GetSaveTime(), this.document.Form.GetSignatureHandler(), signatureField);
        this.document.bpax();
        var valueReference = signatureField.GetValueReference();
        // With cross-reference streams the signature value gets cached index 0, which
        // CreateObjectStreamBatches skips, keeping it out of object streams.
        if (this.GetSaveOptions().CrossReferenceType == PdfCrossReferenceType.Stream)
            valueReference.SetCachedIndex(0);
        var form = this.document.Form;
        // AppendOnly is ORed into the existing flags instead of replacing them.
        form.SetSigFlags(form.bnhq() | CrossRefFlags.AppendOnly);
    }

    protected PdfVersion GetEncryptionVersion(out PdfName name, out int length) {
        // When bqby() is false the result is fixed at PDF 1.7 with PdfVersionObject.typeName and
        // length 8; otherwise the signature handler supplies all three.
        if (!this.document.SecurityStore.bqby()) {
            name = PdfVersionObject.typeName;
            length = 8;
            return PdfVersion.PDF_1_7;
        }

        var form = this.document.Form;
        return form.GetSignatureHandler().__n600fad7d0dfc62f52158e9b0(form.GetSignatureField(), out name, out length);
    }

    private void SignDocument() {
        var form = this.document.Form;
        var handler = form.GetSignatureHandler();
        var signature = form.GetSignatureField().Value;

        // The signature field is detached from the form before the signature is computed, and its
        // content is cleared afterwards.
        form.AssignSignatureField(null, null);

        var byteRangeStream = (ByteRangeStream)(object)this.Writer;
        // The content opened from the byte-range stream is disposed once the handler has computed
        // the signature over it, and batf receives the result.
        using (var content = byteRangeStream.batd(this.antl().GetInfo().bicx()))
            byteRangeStream.batf(handler.ComputeSignature(content));

        signature.SetContent(null);
    }

    protected static IList<PdfIndirectObject> SerializeChangedObjects(IPdfObjectSource source, XRefStream xrefStream, IEnumerable<PdfIndirectObject> changed, XrefSection section, out ICollection<ObjectBatch> batches) {
        // The traversal context gathers objects reachable from the cross-reference stream
        // dictionary and is disposed when the method returns.
        using var collection = source.__n2a5275d552407d10342adf28().CreateTraversalContext(false);
        xrefStream?.Dictionary().TraverseInto(collection, false);

        if (source.__n2a5275d552407d10342adf28().IsStream() || xrefStream is not null) {
            // Gathered objects with no cached index get int.MaxValue, so they share one group in
            // CreateObjectStreamBatches, which ignores only indexes of zero or less.
            EnumerableExtensions.ForEachItem(((IEnumerable<PdfIndirectObject>)collection).Where(static j => !j.HasCachedIndex()), static j => j.SetCachedIndex(int.MaxValue));

            // Changed objects come first, then the gathered ones, in batches of at most 200 per
            // index.
            batches = CreateObjectStreamBatches(Enumerable.Concat(changed, (IEnumerable<PdfIndirectObject>)collection), source.GetReference(), section, 200);

            foreach (var item in batches)
                collection.TryAdd(item.GetContext().GetDictionary().AsStream().GetIndirect());
        }
        else
            batches = null;

        // The stream itself is added last; batches stays null when the source is not a stream and
        // no xrefStream is given.
        if (source.__n2a5275d552407d10342adf28().IsStream())
            collection.TryAdd(source.__n2a5275d552407d10342adf28().Stream.Indirect);
        else if (xrefStream is not null)
            collection.TryAdd(xrefStream.Dictionary().Stream.Indirect);

        return collection.AsReadOnlyList();
    }

    protected void CollectXrefEntries(IEnumerable<PdfIndirectObject> objects, PdfIndirectObject unencrypted, IList<XrefEntry> entries) {
        // Each entry records the position returned by the writer minus this base value.
        long offset = this.antl().GetInfo().bicx();

        if (unencrypted is null) {
            foreach (var item in objects)
                entries.Add(item.Store.OpenAt(item, this.Writer.WriteIndirectObject2(item) - offset));
        }
        else {
            foreach (var item in objects)
                if (item != unencrypted) {
                    entries.Add(item.Store.OpenAt(item, this.Writer.WriteIndirectObject2(item) - offset));
                }
                else {
                    // Only the object passed as unencrypted is written with encryption suspended.
                    using (this.Writer.SuspendEncryption(true))
                        entries.Add(item.Store.OpenAt(item, this.Writer.WriteIndirectObject2(item) - offset));
                }
        }
    }

    protected static void MergeTrailerDictionary(PdfDictionary target, PdfDictionary source, PdfIndirectObject previous) {
        var table = target.State.bqur;

        // Every source entry is deep-cloned into target through the target's table before the
        // source's reference count is reset.
        foreach (PdfDictionaryEntry entry in source)
            target.Add(entry.Key, table.CloneObject(entry.Value, true));

        source.ResetRefCount();
        if (previous is not null)
            target.Add(PageTreeNode.ParentKey.aiee(), table.CloneObject(previous, false));
    }

    /// <summary>
    /// Numbers run on from the given start, and the next free number is returned. Because of ?., an
    /// object with a null Store also skips the increment: starting at 5 with three objects, one
    /// without a store, assigns 5 and 6 and returns 7.
    /// </summary>
    protected static int NumberObjects(IEnumerable<PdfIndirectObject> objects, int number) {
        foreach (var item in objects)
            item.Store?.Register(item, number++);

        return number;
    }

    protected static ICollection<ObjectBatch> CreateObjectStreamBatches(IEnumerable<PdfIndirectObject> objects, IndirectObjectTable table, XrefSection section, int batchSize) {
        var batches = new List<ObjectBatch>();

        var groups = new Dictionary<int, List<PdfIndirectObject>>();
        var streams = new Dictionary<int, ObjectStreamDictionary>();

        foreach (var item in objects) {
            int index;
            if ((index = item.GetCachedIndex()) <= 0) continue;

            if (!groups.TryGetValue(index, out var group))
                groups.Add(index, group = new List<PdfIndirectObject>(batchSize));
            group.Add(item);

            // A full group becomes a batch at once, and ObjectBatch.Create copies and clears the
            // list so it refills in place. With a batchSize of 200, 450 objects under one index
            // give batches of 200 and 200 here, and 50 after the loop.
            if (group.Count != batchSize) continue;

            batches.Add(ObjectBatch.Create(GetObjectStream(table, index, streams, section), group));
            group.Clear();
        }

        foreach (var item in groups)
            if (item.Value.Count > 0)
                batches.Add(ObjectBatch.Create(GetObjectStream(table, item.Key, streams, section), item.Value));

        return batches;
    }

    /// <summary>
    /// A new stream is always returned. The first stream seen for an index, taken from the section
    /// cache when a section is given or else the new stream itself, is remembered. Every later
    /// stream for that index is chained to it, so without a cache the second and third batches both
    /// point to the first.
    /// </summary>
    private static ObjectStreamDictionary GetObjectStream(IndirectObjectTable table, int index, Dictionary<int, ObjectStreamDictionary> streams, XrefSection section) {
        var stream = new ObjectStreamDictionary(table);

        if (!streams.TryGetValue(index, out var existing)) {
            if (section is not null)
                existing = section.GetStreamCache()[index];

            streams.Add(index, existing ?? stream);
        }

        if (existing is not null)
            stream.SetNextStream(existing.GetDictionary().AsStream());

        return stream;
    }

    #endregion

    #region Nested Types

    protected struct ObjectBatch {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ObjectStreamDictionary context;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly IList<PdfIndirectObject> objects;

        /// <summary>
        /// The list is copied into an array, so the batch stays intact when Create clears the list.
        /// </summary>
        private ObjectBatch(ObjectStreamDictionary context, List<PdfIndirectObject> objects) {
            this.context = context;
            this.objects = objects.ToArray();
        }

        #region Methods (Public)

        public readonly ObjectStreamDictionary GetContext() => this.context;

        public readonly IList<PdfIndirectObject> GetObjects() => this.objects;

        #endregion

        #region Methods (Internal)

        internal static ObjectBatch Create(ObjectStreamDictionary context, List<PdfIndirectObject> objects) {
            var batch = new ObjectBatch(context, objects);
            objects.Clear();
            return batch;
        }

        #endregion
    }

    #endregion
}
