/*
 * Holds two pieces of font and text support. EncodingDictionary wraps a PDF dictionary as a font
 * encoding: it writes the base encoding and differences from a FontEncoding2, and reads them back
 * into a cached EncodingMap. MarkedContentGrouper walks content elements, descending into forms,
 * and yields text runs. Runs inside reversed-character or qualifying span marked content are
 * buffered, flipped and reversed, and content under ActualText is replaced by one run that holds
 * the marked range and its alternate text.
 */
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Marked;
using GemBox.Pdf.Objects;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

internal sealed partial class EncodingDictionary : PdfObject
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor baseEncodingEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898150256), PdfObjectType2.Name, 271, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor differencesEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898150243), PdfObjectType2.Array, 271, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

    /// <summary>
    /// Each Differences item must be an integer, which sets a code, or a name, which is assigned to
    /// a code.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ArrayElementInfo differencesItemInfo = new ArrayElementInfo(PdfObjectType2.Integer | PdfObjectType2.Name, 271, PdfRequirement.Required, null);

    /// <summary>
    /// Filled by the Mapping getter through CreateMapping whenever ixw() returns false.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CachedValue<EncodingMap> mapping;

    /// <summary>
    /// Registers a factory with PdfBasicCollection that wraps a source dictionary in a new
    /// EncodingDictionary.
    /// </summary>
    static EncodingDictionary()
    {
        PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<EncodingDictionary>(source => new EncodingDictionary(source)));
    }

    private EncodingDictionary(PdfDictionary source)
    {
        this.ajxd = source;
        // The wrapper sets itself as the dictionary's State, which links the two in both
        // directions.
        this.ajxd.State = this;
    }

    internal sealed override PdfBasicCollection Source => this.ajxd;

    internal sealed override PdfDictionary GetDictionary() => this.ajxd;

    internal override PdfObjectType GetState2() => PdfObjectExtensions.GetFlagValue(this, false, PdfObjectType.Encoding);

    internal override void __n28bd4dca05f872c2869eefa6(PdfObjectType value) => PdfObjectExtensions.SetFlagValue(this, value, false, PdfObjectType.Encoding);

    internal static EncodingDictionary Create(FontEncoding2 encoding)
    {
        var result = new EncodingDictionary(PdfDictionary.Create());
        // Initialize sets the Encoding type before LoadFrom writes the two entries into the fresh
        // dictionary.
        result.Initialize();
        result.LoadFrom(encoding);
        return result;
    }

    internal void LoadFrom(FontEncoding2 encoding)
    {
        var fallback = encoding.Fallback;
        // With no fallback the style stays 0, and the next line then passes null for the base
        // encoding entry.
        FontEncoding style = fallback == null ? default : (FontEncoding)fallback.__nfb008d21d8277253dadf6006();
        this.ajxd.SetEntry(baseEncodingEntry, style != 0 ? EnumHelper.ayvo(style) : null);
        // Differences are passed only when there is at least one code-to-name pair; otherwise the
        // entry is passed null.
        this.ajxd.SetEntry(differencesEntry, encoding.ajck.Count > 0 ? CreateDifferences(encoding.ajck) : null);
    }

    internal override void Initialize()
    {
        this.__n28bd4dca05f872c2869eefa6(PdfObjectType.Encoding);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public EncodingMap Mapping
    {
        get
        {
            if (!this.mapping.ixw())
            {
                this.mapping = (CachedValue<EncodingMap>)this.CreateMapping();
            }

            return (EncodingMap)this.mapping;
        }
    }

    /// <summary>
    /// Builds the map from the optional base encoding and the Differences array. An integer sets
    /// the current code, and each following name is stored under that code before the code
    /// advances. For example, [10 /a /b 20 /c] gives 10→a, 11→b, 20→c, and names before any integer
    /// start at code 0. When no names are found, the base encoding map is returned alone, which is
    /// null if there is no base encoding.
    /// </summary>
    private EncodingMap CreateMapping()
    {
        FontEncoding? baseEncoding = this.ajxh();
        // fallback is null when the dictionary has no base encoding.
        EncodingMap2 fallback = baseEncoding.HasValue ? EncodingTables2.GetEncoding(baseEncoding.GetValueOrDefault()) : null;

        PdfArray items = this.ajxi();
        if (items != null)
        {
            var dictionary = new Dictionary<int, ByteSegment>();

            var key = 0;

            for (int i = 0; i < items.Count; i++)
            {
                // Items of any type other than integer or name match neither case below and are
                // skipped.
                var item = items.ResolveItem(i, differencesItemInfo);
                switch (item)
                {
                    case PdfInteger integer:
                        key = integer.Value;
                        break;

                    case PdfName name:
                        // A later name for the same code replaces the earlier one, for example [5 /a
                        // 5 /b].
                        dictionary[key++] = name.__n004fb3ac266f947c471777a5();
                        break;
                }
            }

            if (dictionary.Count > 0)
            {
                // The differences take their place in front of the fallback map, which may be
                // null.
                return new FontEncoding2(dictionary, fallback);
            }
        }

        return fallback;
    }

    /// <summary>
    /// Writes the pairs sorted by code, and writes a code only where it does not follow the
    /// previous one. For example, {3:a, 4:b, 7:c} gives [3 /a /b 7 /c].
    /// </summary>
    private static PdfArray CreateDifferences(IDictionary<int, ByteSegment> dictionary)
    {
        PdfArray array = PdfArray.Create();

        // Starting at 255 makes the first entry always write its code; an entry that follows code
        // 255 also writes its own code.
        int lastKey = 255;
        foreach (var item in dictionary.OrderBy(item => item.Key))
        {
            var key = item.Key;
            if (lastKey == 255 || lastKey + 1 != key)
            {
                array.Add(PdfInteger.Create(key));
            }
            array.Add(PdfName.bosu(item.Value));

            lastKey = key;
        }

        return array;
    }
}

/// <summary>
/// Walks content elements once. A list of MarkFrame values acts as a stack of open marked-content
/// starts, so each End is matched with the latest Start.
/// </summary>
internal struct MarkedContentGrouper
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfContentElementCollection.AllEnumerator enumerator;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private List<MarkFrame> frames;

    private MarkedContentGrouper(PdfContentElementCollection.AllEnumerator enumerator)
    {
        this.frames = null;
        this.enumerator = enumerator;
    }

    /// <summary>
    /// The frame list is created on first use.
    /// </summary>
    private List<MarkFrame> GetFrames() => this.frames ??= new();

    public static IEnumerable<TextRun2> Group(PdfContentElementCollection.AllEnumerable allElements)
    {
        var tagEnumerator = new MarkedContentGrouper(allElements.GetEnumerator());
        return tagEnumerator.Group();
    }

    private IEnumerable<TextRun2> Group() => this.Group(this.enumerator);

    /// <summary>
    /// isOutsideAlternate is false between an ActualText start and its end. elements is non-null
    /// while runs are being buffered for a reversed frame.
    /// </summary>
    private IEnumerable<TextRun2> Group(PdfContentElementCollection.AllEnumerator contentElementEnumerator)
    {
        bool isOutsideAlternate = true;
        string alternateText = null;
        PdfMatrix alternateTransform = default;
        List<TextRun2> elements = null;

        while (contentElementEnumerator.MoveNext())
        {
            var contentElement = contentElementEnumerator.Current;
            switch (contentElement.ElementType)
            {
                // Text inside an ActualText span is dropped, because the alternate text run stands
                // in for it.
                case PdfContentElementType.Text:
                    {
                        if (!isOutsideAlternate)
                        {
                            break;
                        }

                        // Each run keeps the glyph quads with the transform that is current at
                        // this element.
                        var textPainting = new TextRun2(((PdfTextContent)contentElement).GetGlyphCollection().Cast<IQuadProvider>().ToList(), contentElementEnumerator.Transform, false);
                        if (elements != null)
                        {
                            elements.Add(textPainting);
                        }
                        else
                        {
                            yield return textPainting;
                        }
                        break;
                    }

                case PdfContentElementType.Form:
                    {
                        if (isOutsideAlternate)
                        {
                            var formContent = (PdfFormContent)contentElement;
                            // Nested form content goes through a separate Group call with the
                            // form's transform matrix, and its runs are passed straight through.
                            foreach (var element in this.Group(formContent.Content.Elements.All(formContent.TransformMatrix, false).GetEnumerator()))
                            {
                                yield return element;
                            }
                        }
                        break;
                    }

                case PdfContentElementType.Mark:
                    {
                        var content = (PdfContentMark)contentElement;
                        var contentMarkType = content.MarkType;

                        switch (contentMarkType)
                        {
                            case PdfContentMarkType.Start:
                                {
                                    var tagRole = content.Tag.Role;
                                    // Reversed-character content, and span content whose
                                    // properties pass bkxt(), open a buffering frame with a new
                                    // run list.
                                    if (tagRole == PdfContentMarkTagRole.ReversedChars
                                        || (tagRole == PdfContentMarkTagRole.Span && content.Properties.bkxt()))
                                    {
                                        if (isOutsideAlternate)
                                        {
                                            // The previous buffer is not lost, because the
                                            // enclosing frame still holds it as its Children. The
                                            // matching End merges this list back into it.
                                            elements = new List<TextRun2>();
                                            this.GetFrames().Add(new MarkFrame(content, false, elements));
                                            break;
                                        }
                                    }
                                    else if (tagRole == PdfContentMarkTagRole.ActualText && isOutsideAlternate)
                                    {
                                        // ActualText enters alternate mode only when its text is
                                        // present. The transform is saved so the replacement run
                                        // is placed where the span started.
                                        alternateText = content.Properties.bqzv;
                                        if (alternateText != null)
                                        {
                                            isOutsideAlternate = false;
                                            alternateTransform = contentElementEnumerator.Transform;

                                            this.GetFrames().Add(new MarkFrame(content, true, null));
                                            break;
                                        }
                                    }

                                    // Every other start, including one nested inside an ActualText
                                    // span, pushes a frame with no children so that its End still
                                    // pops the right frame.
                                    this.GetFrames().Add(new MarkFrame(content, false, null));
                                    break;
                                }

                            case PdfContentMarkType.End:
                                {
                                    var tagStackIndex = this.GetFrames().Count - 1;
                                    // An End with no open Start is ignored.
                                    if (tagStackIndex < 0)
                                    {
                                        break;
                                    }

                                    var startMark = this.GetFrames()[tagStackIndex];
                                    this.GetFrames().RemoveAt(tagStackIndex);

                                    if (startMark.IsInline)
                                    {
                                        // Yields one run covering the range from the start mark to
                                        // this end, with the alternate text, and then resumes
                                        // normal text handling.
                                        yield return new TextRun2(new MarkedContentRange[] { new(startMark.Mark, content, alternateText) }, alternateTransform, false);
                                        isOutsideAlternate = true;
                                        break;
                                    }

                                    // Frames without a buffer are only popped.
                                    if (startMark.Children == null)
                                    {
                                        break;
                                    }

                                    // Flips IsReversed on each buffered run and reverses their
                                    // order; for example, A, B, C becomes C, B, A with each flag
                                    // toggled. A run inside two nested reversed frames is toggled
                                    // twice and ends up unreversed.
                                    for (var i = 0; i < elements.Count; i++)
                                    {
                                        var textElement = elements[i];
                                        elements[i] = new TextRun2(textElement.Glyphs, textElement.Matrix, !textElement.IsReversed);
                                    }
                                    elements.Reverse();

                                    // The reversed runs are appended to the nearest enclosing
                                    // frame that buffers, and that frame's list becomes the
                                    // current buffer.
                                    for (var i = tagStackIndex - 1; i >= 0; i--)
                                    {
                                        var outerTag = this.GetFrames()[i];
                                        if (outerTag.Children != null)
                                        {
                                            outerTag.Children.AddRange(elements);
                                            elements = outerTag.Children;
                                            break;
                                        }
                                    }

                                    // When the runs were merged into an outer frame, elements now
                                    // points at that outer list, so nothing is yielded yet.
                                    if (!Object.ReferenceEquals(elements, startMark.Children))
                                    {
                                        break;
                                    }

                                    for (var i = 0; i < elements.Count; i++)
                                    {
                                        yield return elements[i];
                                    }
                                    // With no enclosing buffer left, the runs have been yielded
                                    // and buffering stops.
                                    elements = null;

                                    break;
                                }
                        }
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// One open Start mark. IsInline marks an ActualText frame, and Children is the run buffer of a
    /// reversing frame, or null for every other frame.
    /// </summary>
    private struct MarkFrame
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly PdfContentMark Mark;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly bool IsInline;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly List<TextRun2> Children;

        public MarkFrame(PdfContentMark tag, bool isAlt, List<TextRun2> textElements)
        {
            this.Mark = tag;
            this.IsInline = isAlt;
            this.Children = textElements;
        }
    }

    /// <summary>
    /// A group of quads drawn under one transform. IsReversed records whether their order was
    /// flipped by a reversing frame.
    /// </summary>
    internal struct TextRun2
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly IList<IQuadProvider> Glyphs;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly PdfMatrix Matrix;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsReversed;

        public TextRun2(IList<IQuadProvider> textSeq, PdfMatrix transform, bool isReversed = false)
        {
            this.Glyphs = textSeq;
            this.Matrix = transform;
            this.IsReversed = isReversed;
        }
    }
}
