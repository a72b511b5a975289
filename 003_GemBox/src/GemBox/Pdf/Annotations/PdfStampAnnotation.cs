/*
 * Wraps a rubber stamp annotation's dictionary and computes the values that depend on the chosen
 * stamp icon. The icon is stored in the Name entry, where Draft is the default. GetSize fits the
 * predefined icon size into requested bounds, and GetSubject turns the icon's enum name into
 * readable subject text. PdfStampAppearance calls both when its icon changes. The appearance
 * object is created lazily and holds a reference back to this annotation.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations;

internal sealed class PdfStampAnnotation : PdfMarkupAnnotation
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo NameEntryInfo
        = new(nameof(Name), PdfValueTypes.Name, sinceVersion: PdfVersion.PDF_1_0, options: PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfStampAppearance? appearance;

    private PdfStampAnnotation(PdfDictionary dictionary) : base(dictionary) { }

    /// <summary>
    /// A new stamp starts from an empty dictionary; Initialize then writes the Stamp type and the
    /// bounds into it.
    /// </summary>
    internal static PdfStampAnnotation Create(PdfRectangle bounds)
    {
        var annotation = new PdfStampAnnotation(PdfDictionary.Create());
        annotation.Initialize(bounds);

        return annotation;
    }

    private protected override void Initialize(PdfRectangle bounds)
    {
        SetAnnotationType(PdfAnnotationType.Stamp);
        InitializeBounds(bounds);
    }

    public override PdfAnnotationType AnnotationType => PdfAnnotationType.Stamp;

    /// <summary>
    /// Created on first access and cached, so every caller shares one appearance instance and its
    /// in-memory settings.
    /// </summary>
    public PdfStampAppearance Appearance => appearance ??= new(this);

    private protected override PdfAppearance AppearanceCore => Appearance;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfStampIcon Name
    {
        // When the Name entry is missing, or GetEnum finds no matching value for it, the icon
        // reads as Draft.
        get => PdfEnum.GetEnum<PdfStampIcon>(dictionary.GetValue<PdfName>(NameEntryInfo)) ?? PdfStampIcon.Draft;
        // Draft removes the entry because a missing entry already reads as Draft. None writes the
        // custom appearance name, and every other icon writes its PDF name.
        set => dictionary[NameEntryInfo] = value switch
        {
            PdfStampIcon.None => PdfAppearance.CustomName,
            PdfStampIcon.Draft => null, // Predefined appearance name.
            _ => (PdfBasicObject?)PdfEnum.GetName(value),
        };
    }

    /// <summary>
    /// Registers a factory so that dictionaries loaded from a file can be wrapped as stamp
    /// annotations.
    /// </summary>
    static PdfStampAnnotation()
        => PdfBasicCollection.RegisterAttachedObjectFactory(
            PdfObjectFactory.FromDictionary((PdfDictionary dictionary) => new PdfStampAnnotation(dictionary))
        );

    /// <summary>
    /// For None, the caller's size is required and both sides must be greater than 0; NaN also
    /// fails these checks. For an icon, the predefined size is scaled so that its aspect ratio is
    /// kept. When only one side is given, the other follows from the ratio. When neither side is
    /// given, the natural size is returned unchanged.
    /// </summary>
    internal static PdfSize GetSize(ref double left, ref double bottom, double width, double height, PdfStampIcon icon)
    {
        PdfSize size;
        if (icon == PdfStampIcon.None)
        {
            if (!(width > 0))
                throw new ArgumentOutOfRangeException(nameof(width), width, Messages.ArgumentMustBeGreater(0));
            if (!(height > 0))
                throw new ArgumentOutOfRangeException(nameof(height), height, Messages.ArgumentMustBeGreater(0));

            size = new(width, height);
        }
        else
        {
            size = PdfAppearanceNames.GetSize(PdfAppearanceNames.ToName(icon));

            if (width > 0 && height > 0)
            {
                var xRatio = width / size.Width;
                var yRatio = height / size.Height;
                // The icon is fitted inside the box and centered along the axis with spare room.
                // For an icon of 200 by 50 in a 100 by 100 box, xRatio is 0.5 and yRatio is 2, so
                // the size becomes 100 by 25 and bottom moves up by 37.5.
                if (xRatio < yRatio)
                {
                    size = new(width, xRatio * size.Height);
                    bottom += (height - size.Height) / 2;
                }
                else if (yRatio < xRatio)
                {
                    size = new(yRatio * size.Width, height);
                    left += (width - size.Width) / 2;
                }
                else
                {
                    size = new(width, height);
                }
            }
            else if(width > 0)
            {
                // Only the width is given, so the height scales to match: an icon of 200 by 50
                // with width 100 becomes 100 by 25.
                size = new(width, width / size.Width * size.Height);
            }
            else if (height > 0)
            {
                size = new(height / size.Height * size.Width, height);
            }
        }

        return size;
    }

    /// <summary>
    /// Removes a known group prefix, so "DynamicRevised" becomes "Revised". Then it puts a space
    /// before each later capital letter, so a remainder such as "NotApproved" would become "Not
    /// Approved".
    /// </summary>
    internal static string GetSubject(PdfStampIcon icon)
    {
        var subject = icon.ToString();

        // See "12.5.6.12 Rubber Stamp Annotations" in PDF reference 1.7.
        if (subject.StartsWith("StandardBusiness", StringComparison.Ordinal))
            subject = subject.Substring("StandardBusiness".Length);
        else if (subject.StartsWith("SignHere", StringComparison.Ordinal))
            subject = subject.Substring("SignHere".Length);
        else if (subject.StartsWith("Dynamic", StringComparison.Ordinal))
            subject = subject.Substring("Dynamic".Length);

        var hasTwoWords = false;
        // The scan starts at index 1 because the leading capital letter does not mark a word
        // break.
        for (int i = 1; i < subject.Length; i++)
        {
            if (char.IsUpper(subject[i]))
            {
                hasTwoWords = true;
                break;
            }
        }
        if (hasTwoWords)
        {
            // The cached builder is acquired here and returned by ReleaseAndToString below; the
            // two calls must stay paired.
            var builder = StringBuilderCache.Acquire();
            builder.Append(subject[0]);
            for (int i = 1; i < subject.Length; i++)
            {
                var c = subject[i];
                if (char.IsUpper(c))
                    builder.Append(' ');
                builder.Append(c);
            }
            subject = StringBuilderCache.ReleaseAndToString(builder);
        }

        return subject;
    }

    /// <summary>
    /// A clone starts as a fresh stamp with the given bounds; CloneMembers then copies the content.
    /// </summary>
    internal override PdfAnnotation CreateClone(PdfRectangle bounds) => Create(bounds);

    internal override void CloneMembers(PdfAnnotation source)
    {
        base.CloneMembers(source);

        CloneMembers((PdfStampAnnotation)source);
    }

    /// <summary>
    /// The raw entry is copied, so an absent entry stays absent and the clone still reads as Draft.
    /// </summary>
    private void CloneMembers(PdfStampAnnotation source)
        => dictionary[NameEntryInfo] = source.dictionary[NameEntryInfo];
}
