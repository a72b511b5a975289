/*
 * Represents one fill-path record of an EMF metafile whose only payload is a RectL. The record can
 * be read from a stream, written back, rendered, compared and cloned. Render fills the render
 * context's pending path with default(Pen) and then clears that path. Equality and hashing combine
 * the base record's fields with the rectangle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed partial class FillPathRecord : EmfRecord
{
    private FillPathRecord(EmfRecordType a, uint b, RectL c)
        : base(a, b)
    {
        path = c;
    }

    protected FillPathRecord(FillPathRecord a) : base(a)
    {
        path = a.path;
    }

    [SpecialName]
    protected override Type RecordType()
    {
        return typeof(FillPathRecord);
    }

    public RectL GetPath()
    {
        return path;
    }

    public static FillPathRecord FromPath(RectL a)
    {
        // The 24-byte size is the 8-byte type-and-size header plus the 16-byte rectangle that
        // WriteData writes.
        return new FillPathRecord(EmfRecordType.EMR_FILLPATH, 24u, a);
    }

    public static FillPathRecord ReadFrom(Stream a, EmfRecordType b, uint c)
    {
        // The stream must already be past the record header: only the rectangle is read here,
        // while type and size come from the caller.
        var d = RectL.cdhm(a);
        return new FillPathRecord(b, c, d);
    }

    protected override void WriteData(Stream a)
    {
        GetPath().cdhn(a);
    }

    public override void Render(EmfRenderContext a)
    {
        // Nothing is drawn, and deuq is kept, when deuq is null, when deuq.dcai() is true, or when
        // dcka().borj() holds.
        if ((a.deuq?.dcai() ?? true) || a.dcka().borj())
        {
            return;
        }

        a.dckw().DrawPath(a.dcka(), default(Pen), a.deuq);
        // Clearing the path means a later fill record hits the null check above and draws nothing
        // until a new path is set.
        a.deuq = null;
    }

    public override string ToString()
    {
        var a = new StringBuilder(StringTable.GetLabel(-535619550));
        a.Append(StringTable.GetLabel(-535621294));

        // AppendFields always returns true here, so one space always comes before the closing
        // brace.
        if (AppendFields(a))
        {
            a.Append(' ');
        }

        a.Append('}');
        return a.ToString();
    }

    protected override bool AppendFields(StringBuilder a)
    {
        if (base.AppendFields(a))
        {
            // The separator is written only when the base class wrote fields of its own.
            a.Append(StringTable.GetLabel(-535621664));
        }

        a.Append(StringTable.GetLabel(-535621536));
        a.Append(GetPath().ToString());
        return true;
    }

    public static bool operator !=(FillPathRecord a, FillPathRecord b)
    {
        return !(a == b);
    }

    public static bool operator ==(FillPathRecord a, FillPathRecord b)
    {
        // When both sides are null, ReferenceEquals returns true. When only the left side is null,
        // the result is false and Equals is never called on null.
        return ReferenceEquals(a, b) || ((object)a != null && a.Equals(b));
    }

    public override int GetHashCode()
    {
        return base.GetHashCode() * -1521134295 + EqualityComparer<RectL>.Default.GetHashCode(path);
    }

    public override bool Equals(object a)
    {
        return Equals(a as FillPathRecord);
    }

    public sealed override bool Equals(EmfRecord a)
    {
        // Going through the object overload makes any EmfRecord that is not a FillPathRecord
        // compare unequal, because the cast yields null.
        return Equals((object)a);
    }

    public bool Equals(FillPathRecord a)
    {
        return ReferenceEquals(this, a) || base.Equals((EmfRecord)a) && EqualityComparer<RectL>.Default.Equals(path, a.path);
    }

    public override EmfRecord Clone()
    {
        return new FillPathRecord(this);
    }
}
