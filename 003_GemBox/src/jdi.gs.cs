/*
 * Extension helpers that reach the PDF dictionary or array behind an EncodingBase or
 * ArrayValidator, create it on demand, and read or write CryptParams flag values stored as name
 * entries. A read returns a nullable result: null when the lookup yields nothing, CryptParams.None
 * when the entry is off (false or index -1), and the allowed value otherwise. Pair variants
 * consult a primary and a secondary key, and alternate mode switches to the three descriptors
 * declared here. Writers validate the value, skip writing when a non-alternate read already
 * returns it, and otherwise store the value's name, or null for None. Dictionaries attached here
 * get the owner as Parent, and a dictionary already owned by another object is refused.
 */
using System;
using System.Diagnostics;

internal static class PdfObjectExtensions
{
    /// <summary>
    /// These alternate keys replace the standard aqzo, aqzp and aqzq descriptors when alternate
    /// mode applies. All three are required name entries.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor alternateFlagKey = new(StringTable.GetLabel(-535777999), ObjectType.Name, 27, PdfVersion.PDF_1_0, PdfRequirement.Required);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor alternatePrimaryKey = new(StringTable.GetLabel(-535548961), ObjectType.Name, 27, PdfVersion.PDF_1_0, PdfRequirement.Required);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor alternateSecondaryKey = new(StringTable.GetLabel(-535600630), ObjectType.Name, 27, PdfVersion.PDF_1_0, PdfRequirement.Required);

    public static PdfDictionary2 GetDictionary(this EncodingBase a)
    {
        ArgumentGuard.ThrowIfNull(a, StringTable.GetLabel(-535552855));
        return a.__nb4b082ff8199f92e98f18009();
    }

    public static PdfDictionary2 GetOrCreateDictionary(this EncodingBase a)
    {
        PdfDictionary2 res = a.GetDictionary();
        // A dictionary is created only when debo is non-null; otherwise null is returned.
        if (res == null && a.debo != null)
            res = a.EnsureDictionary();
        return res;
    }

    public static PdfArray2 GetSourceArray(this EncodingBase a)
    {
        ArgumentGuard.ThrowIfNull(a, StringTable.GetLabel(-535552855));
        return a.Source as PdfArray2;
    }

    public static PdfArray2 GetArray(this ArrayValidator a)
    {
        ArgumentGuard.ThrowIfNull(a, StringTable.GetLabel(-535606773));
        return a.__n8e811e7002d836ddc2c8012d();
    }

    public static PdfArray2 GetOrCreateArray(this ArrayValidator a)
    {
        PdfArray2 res = a.GetArray();
        if (res == null && a.__n985c761a4a15f3f809fd486d() != null)
            res = a.EnsureArray();
        return res;
    }

    /// <summary>
    /// The EncodingBase readers pass true for the c argument. Nullable .Value throws
    /// InvalidOperationException when the lookup yields null.
    /// </summary>
    internal static CryptParams ReadFlag(this EncodingBase a, bool b, CryptParams c) => a.__nb4b082ff8199f92e98f18009().ReadDictionaryFlag(b, true, c).Value;
    internal static CryptParams ReadFlagFromList(this EncodingBase a, bool b, CryptParams[] c) => a.__nb4b082ff8199f92e98f18009().ReadDictionaryFlagFromList(b, true, c).Value;
    internal static CryptParams ReadFlagPair(this EncodingBase a, bool b, bool c, CryptParams d) => a.__nb4b082ff8199f92e98f18009().ReadDictionaryFlagPair(b, c, true, d).Value;
    internal static CryptParams ReadFlagPairFromList(this EncodingBase a, bool b, bool c, CryptParams[] d) => a.__nb4b082ff8199f92e98f18009().ReadDictionaryFlagPairFromList(b, c, true, d).Value;

    internal static void WriteFlag(this EncodingBase a, CryptParams b, bool c, CryptParams d)
        => a.__nb4b082ff8199f92e98f18009().WriteDictionaryFlag(b, c, d);

    internal static void WriteFlagToList(this EncodingBase a, CryptParams b, bool c, CryptParams[] d)
        => a.__nb4b082ff8199f92e98f18009().WriteDictionaryFlagToList(b, c, d);

    internal static void WriteFlagPair(this EncodingBase a, CryptParams b, bool c, bool d, CryptParams e)
        => a.__nb4b082ff8199f92e98f18009().WriteDictionaryFlagPair(b, c, d, e);

    internal static void WriteFlagPairToList(this EncodingBase a, CryptParams b, bool c, bool d, CryptParams[] e)
        => a.__nb4b082ff8199f92e98f18009().WriteDictionaryFlagPairToList(b, c, d, e);

    internal static CryptParams? ReadDictionaryFlag(this PdfDictionary2 a, bool b, bool c, CryptParams d)
    {
        // The alternate key is chosen only when both b and c are true. arax yields a nullable bool
        // here, and null is checked before false.
        var v = a.arax(b && c ? alternateFlagKey : PdfDictionary2.aqzo, ColorConverter.aroc(d), c);

        if (v == null)
            return null;
        else if (false == v)
            return CryptParams.None;
        else
            return d;
    }
    internal static CryptParams? ReadDictionaryFlagFromList(this PdfDictionary2 a, bool b, bool c, CryptParams[] d)
    {
        // Here arax yields an index into d, with -1 meaning the entry is off. For example, index 2
        // returns d[2].
        var v = a.arax(b && c ? alternateFlagKey : PdfDictionary2.aqzo, d, c);

        if (v == null)
            return null;
        else if (-1 == v)
            return CryptParams.None;
        else
            return d[v.Value];
    }
    internal static CryptParams? ReadDictionaryFlagPair(this PdfDictionary2 a, bool b, bool c, bool d, CryptParams e)
    {
        var f = ColorConverter.aroc(e);
        // In pair mode the primary key decides the result when it is true or null. Only a false
        // primary falls through to the secondary key.
        if (c)
        {
            var i = a.arax(PdfDictionary2.aqzp, f, d);

            if (i == null)
                return null;
            else if (true == i)
                return e;

            // In alternate mode with d set, the alternate secondary key is consulted instead.
            if (b && d)
            {
                var i3 = a.arax(alternateSecondaryKey, f, d);
                return i3 == null ? (CryptParams?)null : (false == i3 ? CryptParams.None : e);
            }

            // For example, a false primary with a true secondary returns e, and a false primary
            // with a false secondary returns CryptParams.None.
            var i2 = a.arax(PdfDictionary2.aqzq, f, d);

            if (i2 == null)
                return null;
            else if (false == i2)
                return CryptParams.None;
            else
                return e;
        }
        else
        {
            // In single-key mode only the primary is read, using the alternate primary when both b
            // and d are true.
            var i = a.arax(b && d ? alternatePrimaryKey : PdfDictionary2.aqzp, f, d);

            if (i == null)
                return null;
            else if (false == i)
                return CryptParams.None;
            else
                return e;
        }
    }
    internal static CryptParams? ReadDictionaryFlagPairFromList(this PdfDictionary2 a, bool b, bool c, bool d, CryptParams[] e)
    {
        if (c)
        {
            var k = a.arax(PdfDictionary2.aqzp, e, d);

            // Unlike the boolean form, a null primary index fails the >= 0 test and falls through
            // to the secondary lookup, just as -1 does.
            if (k >= 0)
                return e[k.Value];

            if (b && d)
            {
                return e[a.arax(alternateSecondaryKey, e, d).Value];
            }

            // k is overwritten along with k2, so both hold the secondary index.
            var k2 = k = a.arax(PdfDictionary2.aqzq, e, d);

            if (k2 == null)
                return null;
            else if (-1 == k2)
                return CryptParams.None;
            else
                return e[k.Value];
        }
        else
        {
            var k = a.arax(b && d ? alternatePrimaryKey : PdfDictionary2.aqzp, e, d);

            if (k == null)
                return null;
            else if (-1 == k)
                return CryptParams.None;
            else
                return e[k.Value];
        }
    }
    internal static void WriteDictionaryFlag(this PdfDictionary2 a, CryptParams v1, bool b, CryptParams v2)
    {
        // v2 is the only value allowed. Any other v1 throws, and the exception reports the key
        // that would have been written.
        if (v1 != v2)
            throw new PdfInvalidValueException(StringTable.GetLabel(-535548836), b ? alternateFlagKey : PdfDictionary2.aqzo, a, ColorConverter.aroc(v1));

        // The no-op check reads the standard key with alternate handling off. Otherwise the entry
        // gets the value's name, or null for CryptParams.None.
        if (v1 == a.ReadDictionaryFlag(false, false, v2))
            return;

        a.araz(b ? alternateFlagKey : PdfDictionary2.aqzo, v1 != CryptParams.None ? ColorConverter.aroc(v1) : null);
    }
    internal static void WriteDictionaryFlagToList(this PdfDictionary2 a, CryptParams v1, bool b, CryptParams[] v2)
    {
        // The list writers accept any member of v2 and throw for anything else.
        if (Array.IndexOf(v2, v1) < 0)
            throw new PdfInvalidValueException(StringTable.GetLabel(-535548836), b ? alternateFlagKey : PdfDictionary2.aqzo, a, ColorConverter.aroc(v1));

        if (v1 == a.ReadDictionaryFlagFromList(false, false, v2))
            return;

        a.araz(b ? alternateFlagKey : PdfDictionary2.aqzo, v1 != CryptParams.None ? ColorConverter.aroc(v1) : null);
    }
    internal static void WriteDictionaryFlagPair(this PdfDictionary2 a, CryptParams v1, bool b, bool c, CryptParams v2)
    {
        if (v1 != v2)
            throw new PdfInvalidValueException(StringTable.GetLabel(-535548836), b ? alternatePrimaryKey : PdfDictionary2.aqzp, a, ColorConverter.aroc(v1));

        // The comparison read keeps pair mode c but turns alternate handling off.
        if (v1 == a.ReadDictionaryFlagPair(false, c, false, v2))
            return;

        a.SetFlagPairEntries(v1, b, c);
    }
    internal static void WriteDictionaryFlagPairToList(this PdfDictionary2 a, CryptParams v1, bool b, bool c, CryptParams[] v2)
    {
        if (Array.IndexOf(v2, v1) < 0)
            throw new PdfInvalidValueException(StringTable.GetLabel(-535548836), b ? alternatePrimaryKey : PdfDictionary2.aqzp, a, ColorConverter.aroc(v1));

        if (v1 == a.ReadDictionaryFlagPairFromList(false, c, false, v2))
            return;

        a.SetFlagPairEntries(v1, b, c);
    }

    private static void SetFlagPairEntries(this PdfDictionary2 a, CryptParams v, bool b, bool c)
    {
        // In pair mode the primary entry is rewritten only when the dictionary already contains
        // it, and writing None there also clears the secondary. Otherwise the value goes to the
        // secondary key.
        if (c)
        {
            if (a.ContainsKey(PdfDictionary2.aqzp.aapn()))
            {
                a.araz(b ? alternatePrimaryKey : PdfDictionary2.aqzp, v != CryptParams.None ? ColorConverter.aroc(v) : null);

                if (v == CryptParams.None)
                    a.araz(PdfDictionary2.aqzq, null);
            }
            else
            {
                a.araz(b ? alternateSecondaryKey : PdfDictionary2.aqzq, v != CryptParams.None ? ColorConverter.aroc(v) : null);
            }
        }
        else
        {
            a.araz(b ? alternatePrimaryKey : PdfDictionary2.aqzp, v != CryptParams.None ? ColorConverter.aroc(v) : null);
        }
    }

    internal static void AttachDictionary(this EncodingBase a, PdfDictionary2 b)
    {
        // A null dictionary is ignored. One without a parent is claimed by a, and one owned by
        // another object throws InvalidOperationException.
        if (b is not null)
        {
            if (b.Parent == null)
                b.Parent = a;
            else if (!ReferenceEquals(b.Parent, a))
                throw new InvalidOperationException(StringTable.GetLabel(-535548002));
        }
    }

    internal static PdfDictionary2 GetAttachedDictionary(this EncodingBase a)
    {
        // Any non-null dictionary returned here has been attached to a; if it belongs to another
        // owner, the call throws.
        var p = a.debo.__nb4b082ff8199f92e98f18009();
        a.AttachDictionary(p);
        return p;
    }

    internal static void SetObjectEntry(this EncodingBase a, ValueDescriptor key, Value2 v)
    {
        // Storing null into a missing dictionary would create an empty one, so that case returns
        // early.
        if (v is null && a.GetAttachedDictionary() is null)
            return;

        a.EnsureDictionary().araz(key, v);
    }

    internal static PdfDictionary2 EnsureDictionary(this EncodingBase a)
    {
        var p = a.GetAttachedDictionary();
        if (p is null)
        {
            // A read-only holder gets its dictionary from ExpressionBase.ddab().ddad(), and any
            // other holder gets a new PdfDictionary2.araa(). The parent is set after the
            // dictionary is stored, and __n031538c88ea891b5f1110939 runs last.
            a.debo.__n90e4f126fa40c44bb2d03f8f(
                p = a.debo.IsReadOnly() ?
                ExpressionBase.ddab().ddad() :
                PdfDictionary2.araa());

            p.Parent = a;
            a.__n031538c88ea891b5f1110939();
        }
        return p;
    }

    internal static void DetachDictionary(this EncodingBase a)
    {
        // The store call runs only when a dictionary is present, so an absent one is left
        // untouched.
        if (a.debo.__nb4b082ff8199f92e98f18009() is not null)
            a.debo.__n90e4f126fa40c44bb2d03f8f(null);
    }

    internal static PdfArray2 GetArrayFromOwner(this ArrayValidator a) => a.__n985c761a4a15f3f809fd486d().__ned12ac398afcfc1c4105d425();

    internal static PdfArray2 EnsureArray(this ArrayValidator a)
    {
        var p = a.GetArrayFromOwner();
        // As in EnsureDictionary, a new array is created and stored on the owner only when none
        // exists.
        if (p is null)
            a.__n985c761a4a15f3f809fd486d().__n24458b59972ac5ec9cfa0336(p = PdfArray2.bxjh());

        return p;
    }

    /// <summary>
    /// A null collection maps to null; otherwise the mapping is handed to eje.czvs.
    /// </summary>
    internal static ObjectCollectionBase MapResource(this ObjectCollectionBase a, dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd eje)
        => a is null ? null : eje.czvs.bwmq(a);
}
