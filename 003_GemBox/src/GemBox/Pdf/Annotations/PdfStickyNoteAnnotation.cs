/*
 * Wraps a sticky note annotation, whose PDF type is Text, over its dictionary. It maps the Open,
 * Name, State and StateModel entries, and a content change marks the appearance as changed. The
 * appearance is created lazily, and a static constructor registers a factory so that loaded
 * dictionaries become this type.
 */
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations;

internal sealed class PdfStickyNoteAnnotation : PdfMarkupAnnotation
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo OpenEntryInfo
        = new("Open", PdfValueTypes.Boolean, sinceVersion: PdfVersion.PDF_1_0, options: PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo NameEntryInfo
        = new(nameof(Name), PdfValueTypes.Name, sinceVersion: PdfVersion.PDF_1_0, options: PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo StateEntryInfo
        = new("State", PdfValueTypes.String, sinceVersion: PdfVersion.PDF_1_5, options: PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo StateModelEntryInfo
        = new("StateModel", PdfValueTypes.String, sinceVersion: PdfVersion.PDF_1_5, options: PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfStickyNoteAppearance? appearance;

    private PdfStickyNoteAnnotation(PdfDictionary dictionary) : base(dictionary) { }

    /// <summary>
    /// Starts from an empty dictionary; Initialize writes the Text type and the bounds.
    /// </summary>
    internal static PdfStickyNoteAnnotation Create(PdfRectangle bounds)
    {
        var annotation = new PdfStickyNoteAnnotation(PdfDictionary.Create());
        annotation.Initialize(bounds);

        return annotation;
    }

    private protected override void Initialize(PdfRectangle bounds)
    {
        SetAnnotationType(PdfAnnotationType.Text);
        InitializeBounds(bounds);
    }

    public override PdfAnnotationType AnnotationType => PdfAnnotationType.Text;

    public PdfStickyNoteAppearance Appearance => appearance ??= new(this);

    private protected override PdfAppearance AppearanceCore => Appearance;

    /// <summary>
    /// Equal values are skipped. Otherwise the contents are stored and the appearance, created on
    /// demand, is marked as changed.
    /// </summary>
    public string Content
    {
        get => Contents;
        set
        {
            if (value != Content)
            {
                Contents = value;
                Appearance.OnChanged();
            }
        }
    }

    public bool IsOpened
    {
        // A missing Open entry reads as false, and setting false removes the entry instead of
        // writing false.
        get => ((PdfBoolean?)dictionary[OpenEntryInfo] ?? PdfBoolean.False).Value;
        set => dictionary[OpenEntryInfo] = value ? PdfBoolean.True : null;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfStickyNoteIcon Name
    {
        // A missing Name reads as TextNote, and TextNote is written as no entry, so the default
        // round-trips as absent.
        get => PdfEnum.GetEnum<PdfStickyNoteIcon>(dictionary.GetValue<PdfName>(NameEntryInfo)) ?? PdfStickyNoteIcon.TextNote;
        set => dictionary[NameEntryInfo] = (PdfBasicObject?)(value == PdfStickyNoteIcon.TextNote ? null : PdfEnum.GetName(value));
    }

    static PdfStickyNoteAnnotation()
        => PdfBasicCollection.RegisterAttachedObjectFactory(
            PdfObjectFactory.FromDictionary((PdfDictionary dictionary) => new PdfStickyNoteAnnotation(dictionary))
        );

    internal override PdfAnnotation CreateClone(PdfRectangle bounds) => Create(bounds);

    internal override void CloneMembers(PdfAnnotation source)
    {
        base.CloneMembers(source);

        CloneMembers((PdfStickyNoteAnnotation)source);
    }

    /// <summary>
    /// Content goes through its setter, so the appearance is marked as changed when the text
    /// differs. State and StateModel have no properties here and are copied as raw entries,
    /// including absence.
    /// </summary>
    private void CloneMembers(PdfStickyNoteAnnotation source)
    {
        Content = source.Content;
        IsOpened = source.IsOpened;
        dictionary[NameEntryInfo] = source.dictionary[NameEntryInfo];
        dictionary[StateEntryInfo] = source.dictionary[StateEntryInfo];
        dictionary[StateModelEntryInfo] = source.dictionary[StateModelEntryInfo];
    }
}
