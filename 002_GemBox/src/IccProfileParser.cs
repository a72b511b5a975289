/*
 * Reads a profile from bytes: a fixed header starting at offset 0 and a tag table starting at
 * offset 128, and can return either part or both combined. Each public entry point checks that the
 * array is non-null and at least 128 bytes long, wraps it in a reader and hands that reader to the
 * private readers. Each private reader seeks to its own offset before reading, so Parse can read
 * the header and then the tags from one reader.
 */
using System;

sealed class IccProfileParser
{
    public IccProfileParser()
    {
    }

    public LicenseBlock Parse(byte[] a)
    {
        Guard2.RequireNotNull(a, ResourceStrings.ResolveString(1898439247));
        Guard2.RequireTrue(a.Length >= 128, ResourceStrings.ResolveString(1898439247), ResourceStrings.ResolveString(1898409046));
        var b = new fxh(a);
        var c = this.ReadHeader(b);
        var d = this.ReadTags(b);
        return new LicenseBlock(c, d);
    }

    public bc ReadHeader(byte[] a)
    {
        Guard2.RequireNotNull(a, ResourceStrings.ResolveString(1898439247));
        Guard2.RequireTrue(a.Length >= 128, ResourceStrings.ResolveString(1898439247), ResourceStrings.ResolveString(1898409939));
        var b = new fxh(a);
        var c = this.ReadHeader(b);
        return c;
    }

    public ElementBase[] ReadTags(byte[] a)
    {
        Guard2.RequireNotNull(a, ResourceStrings.ResolveString(1898439247));
        Guard2.RequireTrue(a.Length >= 128, ResourceStrings.ResolveString(1898439247), ResourceStrings.ResolveString(1898409046));
        var b = new fxh(a);
        var c = this.ReadTags(b);
        return c;
    }

    bc ReadHeader(fxh a)
    {
        // The fields are read back to back from offset 0, so each read starts where the previous
        // one ended; reordering these calls would shift every later field.
        a.bbah(0);
        var b = new bc();
        b.ieq(a.bbbq());
        b.ies(a.bbbw(4));
        b.ieu(a.bbbf());
        b.iew((fgf)a.bbbq());
        b.iey((cbq)a.bbbq());
        b.ifa((cbq)a.bbbq());
        b.ifc(a.bbbe());
        b.ife(a.bbbw(4));
        b.ifg((flw)a.bbbq());
        b.ifi((hja)a.bbbr());
        b.ifk(a.bbbq());
        b.ifm(a.bbbq());
        b.ifo((bxl)a.bbbt());
        b.ifq((RenderingIntent)a.bbbq());
        b.ifs(a.bbbg());
        b.ifu(a.bbbw(4));
        b.ifw(a.bbbh());
        return b;
    }

    ElementBase[] ReadTags(fxh a)
    {
        var b = this.ReadTagTable(a);
        var c = new System.Collections.Generic.List<ElementBase>(b.Length);
        // Parsed elements are cached by FirstPart, so table entries sharing a key share one
        // element object.
        var d = new System.Collections.Generic.Dictionary<uint, ElementBase>();

        foreach (var elem in b)
        {
            ElementBase obj;

            // A repeated key reuses the earlier element; the ihe call below then runs on that
            // shared object once for each entry.
            if (d.ContainsKey(elem.FirstPart()))
            {
                obj = d[elem.FirstPart()];
            }
            else
            {
                // An exception while parsing one entry drops only that entry. Nothing is cached
                // for it, so a later entry with the same key tries again.
                try
                {
                    obj = a.bbcd(elem);
                }
                catch
                {
                    continue;
                }

                d.Add(elem.FirstPart(), obj);
            }

            // Every kept entry, including a repeat, adds its element to the result in table order.
            obj.ihe(elem.Handle());
            c.Add(obj);
        }

        return c.ToArray();
    }

    TripleKey[] ReadTagTable(fxh a)
    {
        // The entry count is read at offset 128; a count above 100 returns an empty table instead
        // of a partial one.
        a.bbah(128);
        var a1 = a.bbbq();

        if (a1 > 100)
            return Array.Empty<TripleKey>();

        var a2 = new System.Collections.Generic.List<TripleKey>((int)a1);

        // Each entry reads three values in order. An entry is skipped, though its values are still
        // consumed, when the second value is not below bbag() or the third is not below bbag()
        // minus 128.
        for (int i = 0; i < a1; i++)
        {
            var c = a.bbbq();
            var d = a.bbbq();
            var e = a.bbbq();

            if (d < a.bbag() && e < a.bbag() - 128)
                a2.Add(new TripleKey((CurveKind)c, d, e));
        }

        return a2.ToArray();
    }
}
