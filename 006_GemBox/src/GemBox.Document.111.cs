/*
 * Groups independent internal helpers that share no state with one another. The largest, the
 * abstract PDF saver, runs in two sealed phases. Start records a start time, signs if the document
 * is being signed, sets up the output stream and binds it to the target buffer. Finish completes
 * the signature, flushes and optionally closes the source, while the saver's static helpers gather
 * objects reachable from a trailer, group them by length into object-stream batches and number
 * them. The other types freeze and compare lists of freezable items, move a current point from a
 * bounds corner, read and write a dictionary nested under a PDF dictionary, sort a text value's
 * tokens into eight named option slots, check a compound-file header, name exported pictures, and
 * hold state that is released on disposal.
 */
using System;
/// <summary>
/// Items must be class types that are themselves freezable and equatable, so each item can be
/// frozen or unshared individually and compared by content.
/// </summary>
internal sealed class FreezableList<T0> : FreezableList2<T0>, System.IEquatable<FreezableList<T0>> where T0 : class, IFreezable, System.IEquatable<T0>
{
    public FreezableList() : base()
    {
    }

    /// <summary>
    /// Built once per closed generic type and frozen immediately, so every caller shares one
    /// read-only empty list.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly FreezableList<T0> Empty = CreateEmpty();

    private static FreezableList<T0> CreateEmpty()
    {
        FreezableList<T0> list = new FreezableList<T0>();
        // Freezing with a null context happens during static initialization, before any caller can
        // reach the list.
        list.Freeze(null);
        return list;
    }

    /// <summary>
    /// Items are frozen before the base fields. AssignField may hand back a different instance for
    /// an item, and the slot is written only when the reference changed, so an item that freezes in
    /// place causes no write to the list.
    /// </summary>
    protected override void FreezeMutableFields(object context)
    {
        for (int index = 0; index < Count; index++)
        {
            T0 original = this[index];
            T0 item = original;
            Freezable.AssignField<T0>(ref item, context);
            if ((object)item != (object)original)
            {
                this[index] = item;
            }
        }
        base.FreezeMutableFields(context);
    }

    /// <summary>
    /// The base clone runs first, then every item goes through UnshareField; as with freezing, a
    /// slot is replaced only when a different instance comes back.
    /// </summary>
    protected override void CloneMutableFields()
    {
        base.CloneMutableFields();
        for (int index = 0; index < Count; index++)
        {
            T0 original = this[index];
            T0 item = original;
            Freezable.UnshareField<T0>(ref item);
            if ((object)item != (object)original)
            {
                this[index] = item;
            }
        }
    }

    public bool Equals(FreezableList<T0> other)
    {
        return IsEqualTo(other);
    }

    /// <summary>
    /// Lists compare by content through GeometryExtensions.ContentEquals rather than by reference.
    /// </summary>
    protected override bool CollectionEquals(System.Collections.Generic.IList<T0> first, System.Collections.Generic.IList<T0> second)
    {
        return GeometryExtensions.ContentEquals<T0>(first, second);
    }

    /// <summary>
    /// Each item's hash goes into the combiner in index order, so the same items in a different
    /// order feed the combiner a different sequence.
    /// </summary>
    protected override void AppendHashCode(ref HashCombiner hash, System.Collections.Generic.IList<T0> items)
    {
        for (int index = 0; index < items.Count; index++)
        {
            hash.Add(HashExtensions.SafeHashCode<T0>(items[index]));
        }
    }
}

/// <summary>
/// Each setter moves the current point instead of storing the value it is named for. SetBrush
/// places the point at (Left + Width, Top), and the other four add their argument to one coordinate
/// or subtract it. Example: bounds with Left 10, Width 50 and Top 5 give (60, 5); SetStrokeWidth(3)
/// then gives (60, 8), and SetDashOffset(4) gives (56, 8).
/// </summary>
internal sealed class PointAdjuster : PathBuilder2
{
    public PointAdjuster() : base()
    {
    }

    public override void SetBrush(ShapeBounds bounds)
    {
        SetCurrentX(bounds.Left() + bounds.Width());
        SetCurrentY(bounds.Top());
    }

    public override void SetStrokeWidth(double value)
    {
        SetCurrentY(GetCurrentY() + value);
    }

    public override void SetDashOffset(double value)
    {
        SetCurrentX(GetCurrentX() - value);
    }

    /// <summary>
    /// SetMiterLimit undoes a SetStrokeWidth of the same value, and SetRotation undoes a
    /// SetDashOffset of the same value.
    /// </summary>
    public override void SetMiterLimit(double value)
    {
        SetCurrentY(GetCurrentY() - value);
    }

    public override void SetRotation(double value)
    {
        SetCurrentX(GetCurrentX() + value);
    }
}

internal sealed partial class PdfDictionaryEntry : IDictionaryHolder
{
    /// <summary>
    /// Key of the value that this entry reads and writes inside the nested dictionary stored under
    /// OcgKeyOne.
    /// </summary>
    private readonly PdfKeyDescriptor key;

    internal PdfDictionaryEntry(PdfDictionary owner, PdfKeyDescriptor key)
    {
        dictionary = owner;
        this.key = key;
    }

    /// <summary>
    /// All seven descriptors share the dictionary type, the 423 value, version PDF 1.2 and the
    /// optional requirement; only the resource string naming the key differs. OcgKeyOne names the
    /// nested container that the accessors below go through.
    /// </summary>
    private static readonly PdfKeyDescriptor OcgKeyOne = new PdfKeyDescriptor(ResourceStrings.GetString(-1865088029), PdfObjectType2.Dictionary, 423, PdfVersion.PDF_1_2, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
    internal static readonly PdfKeyDescriptor OcgKeyTwo = new PdfKeyDescriptor(ResourceStrings.GetString(-1865223686), PdfObjectType2.Dictionary, 423, PdfVersion.PDF_1_2, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
    internal static readonly PdfKeyDescriptor OcgKeyThree = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222575), PdfObjectType2.Dictionary, 423, PdfVersion.PDF_1_2, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
    internal static readonly PdfKeyDescriptor OcgKeyFour = new PdfKeyDescriptor(ResourceStrings.GetString(-1865223779), PdfObjectType2.Dictionary, 423, PdfVersion.PDF_1_2, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
    internal static readonly PdfKeyDescriptor OcgKeyFive = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222198), PdfObjectType2.Dictionary, 423, PdfVersion.PDF_1_2, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
    internal static readonly PdfKeyDescriptor OcgKeySix = new PdfKeyDescriptor(ResourceStrings.GetString(-1865088022), PdfObjectType2.Dictionary, 423, PdfVersion.PDF_1_2, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
    internal static readonly PdfKeyDescriptor OcgKeySeven = new PdfKeyDescriptor(ResourceStrings.GetString(-1865088047), PdfObjectType2.Dictionary, 423, PdfVersion.PDF_1_2, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));

    [System.Runtime.CompilerServices.SpecialName]
    public PdfDictionary GetEntry()
    {
        // Both lookups are inheritable, and when the owner has no container the null-conditional
        // yields null instead of a second lookup.
        return (PdfDictionary)((PdfDictionary)dictionary.GetInheritableValue(OcgKeyOne))?.GetInheritableValue(key);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetEntry(PdfDictionary value)
    {
        // Setting a non-null value creates the container on demand and stores the value through
        // ToReference(false). Setting null removes the key and then drops the container once it is
        // empty, so no empty nested dictionary remains.
        PdfDictionary container = (PdfDictionary)dictionary.GetInheritableValue(OcgKeyOne);
        if (value != null)
        {
            if (container == null)
            {
                dictionary.SetInheritableValue(OcgKeyOne, container = PdfDictionary.Create());
            }
            container.SetInheritableValue(key, value.ToReference(false));
            return;
        }
        if (container != null)
        {
            container.SetInheritableValue(key, null);
            if (container.Count == 0)
            {
                dictionary.SetInheritableValue(OcgKeyOne, null);
            }
        }
    }

    /// <summary>
    /// Static variant for any owner that clears only the OcgKeyFive entry, and removes an emptied
    /// container in the same way as SetEntry.
    /// </summary>
    public static void RemoveEntry(PdfDictionary owner)
    {
        PdfDictionary container = (PdfDictionary)owner.GetInheritableValue(OcgKeyOne);
        if (container != null)
        {
            container.SetInheritableValue(OcgKeyFive, null);
            if (container.Count == 0)
            {
                owner.SetInheritableValue(OcgKeyOne, null);
            }
        }
    }
}

/// <summary>
/// Fixes the pair kind to PairKind.BAcs so that callers supply only the two integers; typed
/// equality defers to the base comparison.
/// </summary>
internal sealed class IntegerPairObject : IntegerPairBase, System.IEquatable<IntegerPairObject>
{
    public IntegerPairObject(int first, int second) : base(PairKind.BAcs, first, second)
    {
    }

    public bool Equals(IntegerPairObject other)
    {
        return base.Equals(other);
    }
}

internal static class CacheControlParser
{
    /// <summary>
    /// Accepts one of five fixed keywords, or anything ArgParser.TryParseLength reads as a number
    /// with a unit; the parsed number and unit are discarded.
    /// </summary>
    private static bool IsDateToken(string value)
    {
        if (value == ResourceStrings.GetString(-1865406415) || value == ResourceStrings.GetString(-1865406271) || value == ResourceStrings.GetString(-1865406365) || value == ResourceStrings.GetString(-1865404617) || value == ResourceStrings.GetString(-1865404513))
        {
            return true;
        }
        double number;
        string unit;
        return ArgParser.TryParseLength(value, out number, out unit);
    }

    /// <summary>
    /// Same shape as IsDateToken, with three keywords; both methods serve as predicates passed to
    /// TryReadTokens with the count 2.
    /// </summary>
    private static bool IsTimeToken(string value)
    {
        if (value == ResourceStrings.GetString(-1865215395) || value == ResourceStrings.GetString(-1865343796) || value == ResourceStrings.GetString(-1865346256))
        {
            return true;
        }
        double number;
        string unit;
        return ArgParser.TryParseLength(value, out number, out unit);
    }

    /// <summary>
    /// These keyword checks use ==, so they are exact, case-sensitive comparisons with no fallback
    /// parse.
    /// </summary>
    private static bool IsModeKeyword(string value)
    {
        if (value == ResourceStrings.GetString(-1865041947) || value == ResourceStrings.GetString(-1865041944) || value == ResourceStrings.GetString(-1865041959) || value == ResourceStrings.GetString(-1865041974))
        {
            return true;
        }
        return false;
    }

    private static bool IsMethodKeyword(string value)
    {
        if (value == ResourceStrings.GetString(-1865042374) || value == ResourceStrings.GetString(-1865042391) || value == ResourceStrings.GetString(-1865042425))
        {
            return true;
        }
        return false;
    }

    private static bool IsLayoutKeyword(string value)
    {
        if (value == ResourceStrings.GetString(-1865042315) || value == ResourceStrings.GetString(-1865399180) || value == ResourceStrings.GetString(-1865042312))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Fills eight option slots, all starting null, from the tokens of text, then hands them to
    /// style.ApplyDirectives. Whenever a TrySet call reports failure, or a word matches no known
    /// keyword, the method returns before that call, so a rejected value leaves the style
    /// untouched.
    /// </summary>
    public static void ParseDirectives(string text, ComputedStyle style, ParseContext context)
    {
        OptionMap options = new OptionMap()
        {
            { ResourceStrings.GetString(-1865344425), (string)null },
            { ResourceStrings.GetString(-1865341638), (string)null },
            { ResourceStrings.GetString(-1865343786), (string)null },
            { ResourceStrings.GetString(-1865343748), (string)null },
            { ResourceStrings.GetString(-1865042324), (string)null },
            { ResourceStrings.GetString(-1865042364), (string)null },
            { ResourceStrings.GetString(-1865042244), (string)null },
            { ResourceStrings.GetString(-1865042282), (string)null }
        };
        // When TryApplyKeyword accepts the text with these option names, the method returns and no
        // token parsing happens.
        if (ArgParser.TryApplyKeyword(text, style, options.Keys, context))
        {
            return;
        }
        string token;
        int position = 0;
        // Each pass tries a quoted string, then an identifier list, then a date run, then a bare
        // word; the first reader that succeeds decides which slot the token goes to.
        while (ArgParser.HasMore(text, ref position))
        {
            if (ArgParser.TryReadString(text, ref position, out token))
            {
                if (!options.TrySet(ResourceStrings.GetString(-1865344425), token))
                {
                    return;
                }
            }
            else if (ArgParser.TryReadIdentifier(text, ref position, out token))
            {
                // Comma-separated identifiers are joined with a separator string into one value,
                // so a list such as a, b, c fills the second slot once.
                string names = token;
                while (ArgParser.TryReadChar(text, ref position, ',') && ArgParser.TryReadIdentifier(text, ref position, out token))
                {
                    names = names + ResourceStrings.GetString(-1865244128) + token;
                }
                if (!options.TrySet(ResourceStrings.GetString(-1865341638), names))
                {
                    return;
                }
            }
            else if (ArgParser.TryReadTokens(text, ref position, out token, 2, IsDateToken, true))
            {
                if (!options.TrySet(ResourceStrings.GetString(-1865343786), token))
                {
                    return;
                }
                // An optional slash followed by time tokens fills the fourth slot. If the slash or
                // the time tokens are missing, parsing continues with the next token instead of
                // failing.
                if (ArgParser.TryReadChar(text, ref position, '/') && ArgParser.TryReadTokens(text, ref position, out token, 2, IsTimeToken, false) && !options.TrySet(ResourceStrings.GetString(-1865343748), token))
                {
                    return;
                }
            }
            else
            {
                if (!ArgParser.TryReadWord(text, ref position, out token, false))
                {
                    // When no word can be read, the loop ends and the slots collected so far are
                    // still applied.
                    break;
                }
                // This single word goes into the same slot as identifier lists.
                if (token == ResourceStrings.GetString(-1865193199))
                {
                    if (!options.TrySet(ResourceStrings.GetString(-1865341638), token))
                    {
                        return;
                    }
                }
                else if (IsModeKeyword(token))
                {
                    if (!options.TrySet(ResourceStrings.GetString(-1865042324), token))
                    {
                        return;
                    }
                }
                else if (IsMethodKeyword(token))
                {
                    // A method keyword tries the sixth slot first and the seventh if the sixth
                    // rejects it; parsing stops only when both slots reject the keyword.
                    if (!options.TrySet(ResourceStrings.GetString(-1865042364), token) && !options.TrySet(ResourceStrings.GetString(-1865042244), token))
                    {
                        return;
                    }
                }
                else if (IsLayoutKeyword(token))
                {
                    if (!options.TrySet(ResourceStrings.GetString(-1865042282), token))
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
        }
        style.ApplyDirectives(options, context);
    }
}

/// <summary>
/// Subclasses supply the two validation methods, which are Conditional on DEBUG, so calls to them
/// are compiled only when DEBUG is defined.
/// </summary>
internal abstract class DocumentSaverBase : ContextBuilder
{
    private readonly PdfDocument2 document;
    private PdfOutputStream currentStream;
    /// <summary>
    /// Set once in Start and passed to the signer in PrepareSignature.
    /// </summary>
    private System.DateTimeOffset startTime;

    [System.Diagnostics.Conditional("DEBUG")]
    protected abstract void ValidateState();

    [System.Diagnostics.Conditional("DEBUG")]
    protected abstract void ValidateResult();

    internal DocumentSaverBase(PdfDocument2 document, ResourceHolder2 holder) : base(holder)
    {
        this.document = document;
    }

    protected PdfDocument2 GetContext()
    {
        return document;
    }

    protected ConfigOptions GetSettings()
    {
        return GetContext().GetSaveOptions();
    }

    protected PdfOutputStream CurrentStream
    {
        get
        {
            return currentStream;
        }
        private set
        {
            currentStream = value;
        }
    }

    protected System.DateTimeOffset GetStartTime()
    {
        return startTime;
    }

    private void SetStartTime(System.DateTimeOffset value)
    {
        startTime = value;
    }

    /// <summary>
    /// Finish2 uses CurrentStream, which InitializeOutput sets, so these two steps cannot be
    /// swapped.
    /// </summary>
    protected sealed override void Start()
    {
        SetStartTime(System.DateTimeOffset.Now);
        if (GetContext().IsSigning())
        {
            PrepareSignature();
        }
        InitializeOutput();
        Finish2();
    }

    protected virtual void InitializeOutput()
    {
        CurrentStream = CreateOutputStream();
        // With regeneration on, a fresh GUID always creates the ID or replaces its value.
        // Otherwise an ID is created only when a DocumentIdSource is configured and none exists,
        // and an existing ID is kept.
        if (GetSettings().GetRegenerateId())
        {
            System.Guid id = System.Guid.NewGuid();
            if (GetContext().DocumentId == null)
            {
                GetContext().CreateDocumentId(id);
            }
            else
            {
                GetContext().DocumentId.SetValue(id);
            }
        }
        else if (GetSettings().DocumentIdSource != null && GetContext().DocumentId == null)
        {
            GetContext().CreateDocumentId(System.Guid.NewGuid());
        }
        if (GetSettings().GetUpdateProducer())
        {
            string producer = Constants.GetProducerName();
            // The producer is written only when it differs, so a value that already matches causes
            // no change.
            if (GetContext().GetInfo().GetProducer() != producer)
            {
                GetContext().GetInfo().SetProducer(producer);
            }
        }
    }

    protected virtual void Finish2()
    {
        CurrentStream.SetBuffer(GetTarget().GetBuffer());
    }

    private PdfOutputStream CreateOutputStream()
    {
        StreamOptions options = GetSettings().GetStreamOptions();
        // Signing needs the signer stream from the signature value; FinalizeSignature later casts
        // CurrentStream to SignatureWriter and relies on this choice.
        if (!GetContext().IsSigning())
        {
            return new PdfOutputStream(GetTarget().GetOwner(), options);
        }
        return GetContext().GetFdfDocument().GetDocument().SignatureValue.CreateSignerStream(GetTarget().GetOwner(), options);
    }

    /// <summary>
    /// The signature is completed before the flush, so its bytes are written before the target's
    /// owner is flushed.
    /// </summary>
    protected sealed override void Finish()
    {
        if (GetContext().IsSigning())
        {
            FinalizeSignature();
        }
        GetTarget().GetOwner().Flush();
        if (GetSettings().GetCloseOutput())
        {
            GetContext().CloseSource();
        }
    }

    /// <summary>
    /// Signs with the time recorded in Start, then resets the signing state on the context. When
    /// the data source is a stream, the value object's cached length is set to 0. The AppendOnly
    /// flag is ORed into the existing signature flags, so the other flags remain.
    /// </summary>
    protected virtual void PrepareSignature()
    {
        SignatureField field = GetContext().GetFdfDocument().GetDocument();
        field.SignatureValue.Sign(GetStartTime(), GetContext().GetFdfDocument().GetResources(), field);
        GetContext().ResetSigning();
        IndirectObject valueObject = field.GetValueReference();
        if (GetSettings().GetDataSource() == DataSource.Stream)
        {
            valueObject.SetCachedLength(0);
        }
        FdfDocument fdf = GetContext().GetFdfDocument();
        fdf.SetSignatureFlags(fdf.GetSignatureFlags() | DocumentModification.AppendOnly);
    }

    protected PdfVersion ResolveVersion(out Utf8Sequence filter, out int keyLength)
    {
        // Unencrypted documents get fixed defaults: the default crypt filter, key length 8 and PDF
        // 1.7. Encrypted documents take all three from the document resources.
        if (!GetContext().GetSecurity().IsEncrypted())
        {
            filter = PdfNames.DefaultCryptFilter;
            keyLength = 8;
            return PdfVersion.PDF_1_7;
        }
        FdfDocument fdf = GetContext().GetFdfDocument();
        return fdf.GetResources().GetVersion(fdf.GetDocument(), out filter, out keyLength);
    }

    private void FinalizeSignature()
    {
        FdfDocument fdf = GetContext().GetFdfDocument();
        FontResources resources = fdf.GetResources();
        SignatureDictionary signature = fdf.GetDocument().SignatureValue;
        // The FDF document is detached first. The signature is then computed over the range that
        // starts at the target cursor's current position and written, and the cached signature is
        // cleared afterwards.
        fdf.AttachTo(null, null);
        SignatureWriter writer = (SignatureWriter)CurrentStream;
        using (System.IO.Stream range = writer.OpenRange(GetTarget().GetCursor().GetPosition()))
        {
            writer.WriteSignature(resources.ComputeSignature(range));
        }
        signature.SetCachedSignature(null);
    }

    /// <summary>
    /// Collects every object reachable from the trailer, plus those reachable from the previous
    /// cross-reference stream when one is given. Objects are batched only when the trailer is a
    /// stream or a previous stream exists. In that case any collected object without a cached
    /// length gets int.MaxValue, the given and collected objects are grouped 200 per batch, and
    /// each batch's object-stream object joins the result; otherwise batches is null.
    /// </summary>
    protected static System.Collections.Generic.IList<IndirectObject> CollectElements(IXRefHost host, XRefStreamObject previous, System.Collections.Generic.IEnumerable<IndirectObject> objects, DocumentHandle handle, out System.Collections.Generic.ICollection<ItemBatch> batches)
    {
        using (OwnedItemCollection2 collected = host.GetTrailer().CollectReferences(false))
        {
            if (previous != null)
            {
                previous.GetDictionary().CollectReferences(collected, false);
            }
            if (host.GetTrailer().IsStream() || previous != null)
            {
                ItemHelper.ForEach<IndirectObject>(System.Linq.Enumerable.Where<IndirectObject>(collected, item => !item.HasCachedLength()), item => item.SetCachedLength(int.MaxValue));
                batches = GroupIntoBatches(System.Linq.Enumerable.Concat<IndirectObject>(objects, collected), host.GetDocument(), handle, 200);
                foreach (ItemBatch batch in batches)
                {
                    collected.TryAdd(batch.GetGroup().GetDictionary().GetRawStream().GetIndirectObject());
                }
            }
            else
            {
                batches = null;
            }
            // The trailer's own stream object, or else the previous stream's object, is added
            // after batching, so it is never placed in a batch.
            if (host.GetTrailer().IsStream())
            {
                collected.TryAdd(host.GetTrailer().StreamValue.Owner);
            }
            else if (previous != null)
            {
                collected.TryAdd(previous.GetDictionary().StreamValue.Owner);
            }
            return collected.AsReadOnlyView();
        }
    }

    protected void AddEntries(System.Collections.Generic.IEnumerable<IndirectObject> objects, IndirectObject excluded, System.Collections.Generic.IList<DrawCommand> entries)
    {
        // Offsets are stored relative to the cursor position on entry. Example: an object at
        // stream offset 1200 with the cursor at 1000 gets 200.
        long start = GetTarget().GetCursor().GetPosition();
        if (excluded == null)
        {
            foreach (IndirectObject item in objects)
            {
                entries.Add(item.Document.CreateEntry(item, CurrentStream.GetOffset(item) - start));
            }
        }
        else
        {
            foreach (IndirectObject item in objects)
            {
                if ((object)item != (object)excluded)
                {
                    entries.Add(item.Document.CreateEntry(item, CurrentStream.GetOffset(item) - start));
                }
                else
                {
                    // The excluded object's entry is created inside a write scope opened with
                    // true; all other entries are created directly.
                    using (PdfOutputStream.WriteScope scope = CurrentStream.BeginScope(true))
                    {
                        entries.Add(item.Document.CreateEntry(item, CurrentStream.GetOffset(item) - start));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Source entries are imported before the source is detached, and the parent, if any, is added
    /// last under PageNode.ParentKey.
    /// </summary>
    protected static void MergeEntries(PdfDictionary target, PdfDictionary source, IndirectObject parent)
    {
        PdfDocument targetDocument = target.Container.Document;
        using (PdfDictionary.PairEnumerator enumerator = source.GetPairEnumerator())
        {
            while (enumerator.MoveNext())
            {
                ObjectReference pair = enumerator.Current;
                target.Add(pair.GetIdentifier(), targetDocument.ImportObject(pair.GetOwner(), true));
            }
        }
        source.Detach();
        if (parent != null)
        {
            target.Add(PageNode.ParentKey.GetName(), targetDocument.ImportObject(parent, false));
        }
    }

    /// <summary>
    /// Objects whose Document is null are skipped without consuming a number, because the
    /// null-conditional also skips evaluating the index++ argument. Example: starting at 5 with A,
    /// B (no document) and C gives A 5 and C 6, and returns 7, the next free index.
    /// </summary>
    protected static int AssignIndices(System.Collections.Generic.IEnumerable<IndirectObject> objects, int index)
    {
        foreach (IndirectObject item in objects)
        {
            item.Document?.SetIndex(item, index++);
        }
        return index;
    }

    /// <summary>
    /// Objects with a length of 0 or less are left out. The rest are grouped by length; a group
    /// that reaches batchSize becomes a batch at once and is emptied for reuse, and leftover
    /// partial groups become batches at the end. Example: with batchSize 200, 450 objects of length
    /// 3 give batches of 200, 200 and 50.
    /// </summary>
    protected static System.Collections.Generic.ICollection<ItemBatch> GroupIntoBatches(System.Collections.Generic.IEnumerable<IndirectObject> objects, PdfDocument targetDocument, DocumentHandle handle, int batchSize)
    {
        int length;
        System.Collections.Generic.List<IndirectObject> group;
        System.Collections.Generic.List<ItemBatch> result = new System.Collections.Generic.List<ItemBatch>();
        System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<IndirectObject>> groups = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<IndirectObject>>();
        System.Collections.Generic.Dictionary<int, ObjectStream> streams = new System.Collections.Generic.Dictionary<int, ObjectStream>();
        foreach (IndirectObject item in objects)
        {
            length = item.GetLength();
            if (length > 0)
            {
                if (!groups.TryGetValue(length, out group))
                {
                    groups.Add(length, group = new System.Collections.Generic.List<IndirectObject>(batchSize));
                }
                group.Add(item);
                if (group.Count == batchSize)
                {
                    result.Add(ItemBatch.Create(GetObjectStream(targetDocument, length, streams, handle), group));
                    group.Clear();
                }
            }
        }
        foreach (System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.List<IndirectObject>> pair in groups)
        {
            if (pair.Value.Count > 0)
            {
                result.Add(ItemBatch.Create(GetObjectStream(targetDocument, pair.Key, streams, handle), pair.Value));
            }
        }
        return result;
    }

    /// <summary>
    /// Always returns a new stream. The first request for a length caches the handle's stream for
    /// that length if there is one, or else this new stream. Every later request for that length
    /// gets a new stream that extends the cached one. Example: with no handle, the first call for
    /// length 3 returns S1 and caches it, and the second returns S2 extending S1's raw stream.
    /// </summary>
    private static ObjectStream GetObjectStream(PdfDocument targetDocument, int length, System.Collections.Generic.Dictionary<int, ObjectStream> cache, DocumentHandle handle)
    {
        ObjectStream stream = new ObjectStream(targetDocument);
        ObjectStream existing;
        if (!cache.TryGetValue(length, out existing))
        {
            if (handle != null)
            {
                existing = handle.GetObjectStreams()[length];
            }
            cache.Add(length, existing ?? stream);
        }
        if (existing != null)
        {
            stream.SetExtends(existing.GetDictionary().GetRawStream());
        }
        return stream;
    }

    /// <summary>
    /// Pairs one object stream with an array copy of its items, so later changes to the source list
    /// do not reach the batch.
    /// </summary>
    protected struct ItemBatch
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ObjectStream group;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.Collections.Generic.IList<IndirectObject> items;

        private ItemBatch(ObjectStream group, System.Collections.Generic.List<IndirectObject> items)
        {
            this.group = group;
            this.items = items.ToArray();
        }

        public readonly ObjectStream GetGroup()
        {
            return group;
        }

        public readonly System.Collections.Generic.IList<IndirectObject> GetItems()
        {
            return items;
        }

        /// <summary>
        /// Clears the source list after copying it, so GroupIntoBatches can keep filling the same
        /// list for the next batch.
        /// </summary>
        internal static ItemBatch Create(ObjectStream group, System.Collections.Generic.List<IndirectObject> items)
        {
            ItemBatch batch = new ItemBatch(group, items);
            items.Clear();
            return batch;
        }
    }
}

internal sealed class CompoundFileHeader : StreamHeaderBase
{
    /// <summary>
    /// The header is read and checked during construction, so a source with the wrong signature
    /// fails here with InvalidFormatException.
    /// </summary>
    internal CompoundFileHeader(RenderOptions source)
    {
        sizeLimits = source;
        sizeLimits.Attach(this);
        ReadHeader();
    }

    /// <summary>
    /// The byte-order mark at offset 28 is read first because it decides how every multi-byte field
    /// that follows is read. FE FF means little-endian; anything else is treated as big-endian.
    /// </summary>
    private void ReadHeader()
    {
        RenderOptions reader = (RenderOptions)sizeLimits;
        byte[] byteOrder = new byte[2];
        reader.ReadBytes(byteOrder, 28L);
        if (byteOrder[0] == 254 && byteOrder[1] == 255)
        {
            reader.SetBigEndian(false);
        }
        else
        {
            reader.SetBigEndian(true);
        }
        // The signature at offset 0 is read with the byte order chosen above and must equal one
        // fixed value; on a mismatch, the message includes the value that was read.
        ulong signature = reader.ReadUInt64(0L);
        if (signature != 16220472316735377360ul)
        {
            throw new InvalidFormatException(string.Format(ResourceStrings.GetString(-1865396720), (object)signature));
        }
        // Offsets 30, 40 and 56 are given explicitly, while the reads without an offset depend on
        // the order of these calls, so the calls must keep their order.
        SetMaxBits(reader.ReadUInt16(30L));
        SetFieldWidth(reader.ReadUInt16());
        SetFlags(reader.ReadUInt32(40L));
        SetDataLength(reader.ReadUInt32());
        SetTableLength(reader.ReadUInt32());
        SetBlockSize(reader.ReadUInt32(56L));
        SetRowCount(reader.ReadUInt32());
        SetColumnCount(reader.ReadUInt32());
        SetStripCount(reader.ReadUInt32());
        SetDataOffset(reader.ReadUInt32());
    }
}

internal static class PictureIdWriter
{
    /// <summary>
    /// Writes one empty element that carries a name attribute and a content-type attribute.
    /// </summary>
    private static void WriteEntry(MarkupWriter writer, string name, string contentType)
    {
        writer.WriteStartElement(ResourceStrings.GetString(-1864987390)).WriteAttribute(ResourceStrings.GetString(-1864987339), name).WriteAttribute(ResourceStrings.GetString(-1864987348), contentType).WriteEndElement();
    }

    /// <summary>
    /// Pictures are matched by PictureStream against every picture already named. A match reuses
    /// that name, writes nothing and sets found so the caller does not advance its counter.
    /// Otherwise a name is built from a fixed string, the prefix, the index and the normalized
    /// extension, then recorded and written as an entry.
    /// </summary>
    private static void AssignPictureName(MarkupWriter writer, ExportContext context, GemBox.Document.Picture picture, string prefix, int index, out bool found)
    {
        // When nothing matches, FirstOrDefault yields a default pair whose Value is null, which
        // sets found to false.
        System.Collections.Generic.KeyValuePair<GemBox.Document.Picture, string> match = System.Linq.Enumerable.FirstOrDefault<System.Collections.Generic.KeyValuePair<GemBox.Document.Picture, string>>(context.GetPictureNames(), pair => pair.Key.PictureStream == picture.PictureStream);
        string existingName = match.Value;
        found = existingName != null;
        if (found)
        {
            context.GetPictureNames()[picture] = existingName;
            return;
        }
        string extension = ContentTypeMapper.NormalizeExtension(ContentTypeMapper.GetExtension(picture.Format));
        string contentType = ContentTypeMapper.GetContentType(picture.Format);
        string name = ResourceStrings.GetString(-1864987272) + prefix + index + extension;
        context.GetPictureNames()[picture] = name;
        WriteEntry(writer, name, contentType);
    }

    /// <summary>
    /// Inside one container element, five fixed entries come first, then pictures, then list bullet
    /// pictures, each numbered from 1. Example: pictures A and B sharing a stream, followed by C,
    /// get index 1, A's name again, and index 2. A bullet whose stream matches any named picture
    /// also reuses that name.
    /// </summary>
    public static void WriteCaptions(MarkupWriter writer, ExportContext context)
    {
        writer.WriteStartElement(ResourceStrings.GetString(-1864972643)).WriteAttribute(ResourceStrings.GetString(-1864987285), ResourceStrings.GetString(-1864987322));
        WriteEntry(writer, ResourceStrings.GetString(-1865223420), ResourceStrings.GetString(-1864960169));
        WriteEntry(writer, ResourceStrings.GetString(-1864987235), ResourceStrings.GetString(-1864972934));
        WriteEntry(writer, ResourceStrings.GetString(-1864987253), ResourceStrings.GetString(-1864972934));
        WriteEntry(writer, ResourceStrings.GetString(-1864987142), ResourceStrings.GetString(-1864972934));
        WriteEntry(writer, ResourceStrings.GetString(-1864987177), ResourceStrings.GetString(-1864972934));
        int index = 1;
        foreach (GemBox.Document.Picture picture in context.GetDocument().GetChildElements(true, GemBox.Document.ElementType.Picture))
        {
            bool found;
            AssignPictureName(writer, context, picture, ResourceStrings.GetString(-1865274991), index, out found);
            if (!found)
            {
                index++;
            }
        }
        // Bullet numbering restarts at 1 and uses its own prefix string.
        index = 1;
        foreach (GemBox.Document.Paragraph paragraph in context.GetDocument().GetChildElements(true, GemBox.Document.ElementType.Paragraph))
        {
            if (paragraph.ListFormat.IsList)
            {
                GemBox.Document.Picture bullet = paragraph.ListFormat.ListLevelFormat.BulletPicture;
                if (bullet != null)
                {
                    bool found;
                    AssignPictureName(writer, context, bullet, ResourceStrings.GetString(-1864987176), index, out found);
                    if (!found)
                    {
                        index++;
                    }
                }
            }
        }
        writer.WriteEndElement();
    }
}

/// <summary>
/// Mutable holder of per-stream state; index starts at -1, and every other field starts at its
/// default.
/// </summary>
internal sealed class DisposableContext : System.IDisposable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private uint offset;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private uint length;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private sbyte depth;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private sbyte parity;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ByteSource stream;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool isOpen;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Header2 reader;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PackedState table;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private BitReader5 writer;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private RangeDecoder buffer;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int index = -1;

    public DisposableContext()
    {
    }

    public uint GetOffset()
    {
        return offset;
    }

    public void SetOffset(uint value)
    {
        offset = value;
    }

    public uint GetLength()
    {
        return length;
    }

    public void SetLength(uint value)
    {
        length = value;
    }

    public sbyte GetDepth()
    {
        return depth;
    }

    public void SetDepth(sbyte value)
    {
        depth = value;
    }

    public sbyte GetParity()
    {
        return parity;
    }

    public void SetParity(sbyte value)
    {
        parity = value;
    }

    public ByteSource GetStream()
    {
        return stream;
    }

    public void SetStream(ByteSource value)
    {
        stream = value;
    }

    public bool GetIsOpen()
    {
        return isOpen;
    }

    public void SetIsOpen(bool value)
    {
        isOpen = value;
    }

    public Header2 GetReader()
    {
        return reader;
    }

    public void SetReader(Header2 value)
    {
        reader = value;
    }

    public int GetIndex()
    {
        return index;
    }

    public void SetIndex(int value)
    {
        index = value;
    }

    public PackedState GetTable()
    {
        return table;
    }

    public void SetTable(PackedState value)
    {
        table = value;
    }

    public BitReader5 GetWriter()
    {
        return writer;
    }

    public void SetWriter(BitReader5 value)
    {
        writer = value;
    }

    public RangeDecoder GetBuffer()
    {
        return buffer;
    }

    public void SetBuffer(RangeDecoder value)
    {
        buffer = value;
    }

    /// <summary>
    /// Disposes the buffer, the writer and the reader's stream, skipping any that are null; the
    /// other fields are not touched.
    /// </summary>
    public void Dispose()
    {
        GetBuffer()?.Dispose();
        GetWriter()?.Dispose();
        GetReader()?.GetStream()?.Dispose();
    }
}
