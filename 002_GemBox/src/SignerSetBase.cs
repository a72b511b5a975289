/*
 * Stores signer data in arrays addressed by the static index constants. The one-argument
 * constructor makes a single-entry Certificates array and leaves Hashes null. The six-argument
 * constructor fills three Certificates entries and three Hashes entries at matching positions. The
 * static Create overloads obtain an instance through AvhFactory or ReferenceObject according to
 * their arguments, and each subclass reports its kind through GetKind.
 */
using System;

internal abstract class SignerSetBase
{
    protected internal static readonly string NewLineText;
    protected internal static readonly int FirstIndex;
    protected internal static readonly int SecondIndex;
    protected internal static readonly int ThirdIndex;
    protected internal static readonly int FourthIndex;

    public GlyphIndexTable[] Certificates;
    public FixedPointRecord[] Hashes;

    public abstract int GetKind();

    protected internal SignerSetBase(GlyphIndexTable recipient)
    {
        Certificates = new GlyphIndexTable[1];
        // Hashes stays null in the single-entry form, so readers must check it before indexing.
        Hashes = null;

        Certificates[FirstIndex] = recipient;
    }

    protected internal SignerSetBase(GlyphIndexTable l, GlyphIndexTable c, GlyphIndexTable r, FixedPointRecord lRecipientKeyType, FixedPointRecord cRecipientKeyType, FixedPointRecord rRecipientKeyType)
    {
        Certificates = new GlyphIndexTable[3];
        Hashes = new FixedPointRecord[3];

        Certificates[SecondIndex] = l;
        Certificates[ThirdIndex] = c;
        Certificates[FourthIndex] = r;
        Hashes[SecondIndex] = lRecipientKeyType;
        Hashes[ThirdIndex] = cRecipientKeyType;
        Hashes[FourthIndex] = rRecipientKeyType;
    }

    /// <summary>
    /// FirstIndex and SecondIndex are both 0, so slot 0 holds either the single recipient or l with
    /// lRecipientKeyType; c and r go to slots 1 and 2.
    /// </summary>
    static SignerSetBase()
    {
        NewLineText = Environment.NewLine;
        FirstIndex = 0;
        SecondIndex = 0;
        ThirdIndex = 1;
        FourthIndex = 2;
    }

    public static SignerSetBase Create(GlyphIndexTable l, GlyphIndexTable c, GlyphIndexTable r, FixedPointRecord lRecipientKeyType, FixedPointRecord cRecipientKeyType, FixedPointRecord rRecipientKeyType)
        => AvhFactory.Create(l, c, r, lRecipientKeyType, cRecipientKeyType, rRecipientKeyType);

    public static SignerSetBase Create(GlyphIndexTable recipient)
        => ReferenceObject.Create2(recipient);
}
