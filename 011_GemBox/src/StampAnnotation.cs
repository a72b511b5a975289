/*
 * Defines a stamp annotation backed by a PDF dictionary, plus helpers that size and name stamp
 * icons for a DocumentStatus. The static constructor builds the icon-name key and registers a
 * factory that turns dictionaries into StampAnnotation objects. Create gives a fresh dictionary
 * the stamp subtype and bounds, and SetState and CopyFrom write the icon-name entry.
 * CharacterDecoder is a default decoder that never parses anything.
 */
using System;
using System.Diagnostics;
using System.Text;

internal sealed class StampAnnotation : FormFieldBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName IconName;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private AppearanceSettings appearance;

    static StampAnnotation()
    {
        // This key describes the icon entry as an optional Name object available from PDF 1.0.
        IconName = new VersionedName(
            StringTable.bvwc(-1060955568),
            PdfObjectType.Name,
            413,
            PdfVersion.PDF_1_0,
            ReferenceFlags.Optional,
            null);
        ObjectSource.tnn(PdfObjectFactory.ForDictionary<StampAnnotation>(dictionary => new StampAnnotation(dictionary)));
    }

    private StampAnnotation(PdfDictionary dictionary) :
        base(dictionary)
    {
    }

    internal static StampAnnotation Create(BoundingBox3 bounds)
    {
        StampAnnotation annotation = new StampAnnotation(PdfDictionary.bika());
        annotation.Initialize(bounds);
        return annotation;
    }

    private protected override void Initialize(BoundingBox3 bounds)
    {
        bnfg(AnnotationFlags.Stamp);
        bnfl(bounds);
    }

    public override AnnotationFlags GetSubtype
    {
        get { return AnnotationFlags.Stamp; }
    }

    public AppearanceSettings GetAppearance()
    {
        // The settings are built on first use and cached, so repeated calls return the same
        // object.
        return appearance ?? (appearance = new AppearanceSettings(this));
    }

    private protected override ShapeElementBase GetAppearanceCore
    {
        get { return GetAppearance(); }
    }

    internal void SetState(DocumentStatus status)
    {
        // The default status writes ShapeElementBase.mnf, Draft writes null, and any other status
        // writes its code from EnumMapper.
        bnfc.bikz(
            IconName,
            status != default(DocumentStatus)
                ? status != DocumentStatus.Draft ? EnumMapper.ToInvCode<DocumentStatus>(status) : null
                : ShapeElementBase.mnf);
    }

    public PdfAnnotationKind GetFlags()
    {
        return bqwf();
    }

    private protected override bool __ndadd1fa7fc3cd833fbe85e56(PdfAnnotationKind kind)
    {
        // Accepts only kinds 17 through 19 inclusive.
        return (int)kind >= 17 && (int)kind <= 19;
    }

    internal static Size3 ComputeFitRectangle(ref double x, ref double y, double width, double height, DocumentStatus status)
    {
        Size3 size;
        // With a status, the icon is fitted into the requested box with its aspect ratio kept. A
        // 100 by 50 icon in a 200 by 200 box gives scales 2 and 4, so it becomes 200 by 100 and y
        // moves down by 50 to center it. If neither side is positive, the icon's natural size is
        // returned.
        if (status != default(DocumentStatus))
        {
            size = IconCatalog.GetBounds(IconCatalog.ToStampIcon(status));
            if (width > 0d && height > 0d)
            {
                double widthScale = width / size.bzcg();
                double heightScale = height / size.bzch();
                if (widthScale < heightScale)
                {
                    size = new Size3(width, widthScale * size.bzch());
                    y = y + (height - size.bzch()) / 2d;
                }
                else if (heightScale < widthScale)
                {
                    size = new Size3(heightScale * size.bzcg(), height);
                    x = x + (width - size.bzcg()) / 2d;
                }
                else
                {
                    size = new Size3(width, height);
                }
            }
            else if (width > 0d)
            {
                // When only the width is given, the height follows the ratio, so a width of 200 on
                // that icon gives 100, and x and y stay unchanged.
                size = new Size3(width, width / size.bzcg() * size.bzch());
            }
            else if (height > 0d)
            {
                size = new Size3(height / size.bzch() * size.bzcg(), height);
            }
        }
        else
        {
            // Without a status there is no icon to scale, so both sides must be strictly positive
            // and are used as given.
            if (!(width > 0d))
            {
                throw new ArgumentOutOfRangeException(StringTable.bvwc(-1060954464), width, RangeFormatter.bqkr(0));
            }

            if (!(height > 0d))
            {
                throw new ArgumentOutOfRangeException(StringTable.bvwc(-1060954437), height, RangeFormatter.bqkr(0));
            }

            size = new Size3(width, height);
        }

        return size;
    }

    internal static string FormatName(DocumentStatus status)
    {
        string name = status.ToString();
        // At most one prefix is removed, and the cut lengths 16, 8 and 7 must match the lengths of
        // those prefixes.
        if (name.StartsWith(StringTable.bvwc(-1060954482), StringComparison.Ordinal))
        {
            name = name.Substring(16);
        }
        else if (name.StartsWith(StringTable.bvwc(-1060954475), StringComparison.Ordinal))
        {
            name = name.Substring(8);
        }
        else if (name.StartsWith(StringTable.bvwc(-1060954396), StringComparison.Ordinal))
        {
            name = name.Substring(7);
        }

        // Only an uppercase letter after the first character triggers splitting, so a single word
        // skips the pooled builder.
        bool hasUpper = false;
        for (int i = 1; i < name.Length; i++)
        {
            if (char.IsUpper(name[i]))
            {
                hasUpper = true;
                break;
            }
        }

        if (hasUpper)
        {
            StringBuilder builder = StringBuilderPool.awai(16);
            builder.Append(name[0]);
            for (int i = 1; i < name.Length; i++)
            {
                char ch = name[i];
                if (char.IsUpper(ch))
                {
                    // A space goes before each later capital, so a remainder like "NotApproved"
                    // becomes "Not Approved".
                    builder.Append(' ');
                }

                builder.Append(ch);
            }

            name = StringBuilderPool.awak(builder);
        }

        return name;
    }

    internal override AnnotationHandle CreateAnnotation(BoundingBox3 bounds)
    {
        return Create(bounds);
    }

    internal override void CopyFrom(AnnotationHandle source)
    {
        base.CopyFrom(source);
        // The cast throws if source is not a StampAnnotation, and base state is copied before the
        // icon entry.
        CopyFrom((StampAnnotation)source);
    }

    private void CopyFrom(StampAnnotation source)
    {
        bnfc.bikz(IconName, source.bnfc.biky(IconName));
    }
}

internal class CharacterDecoder
{
    public static readonly CharacterDecoder Instance = new CharacterDecoder();

    public virtual bool TryParseRecord(ByteSegment segment, int offset, StringBuilder output, out int consumed)
    {
        // Reports no record and nothing consumed, and subclasses can override this to parse.
        consumed = 0;
        return false;
    }
}
