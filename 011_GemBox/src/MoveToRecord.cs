/*
 * Represents a move-to drawing record carrying one point. Instances come from Create or from Read,
 * which parses the point from a stream. WriteContent writes the point back, and Render moves the
 * canvas path's current position to it. Equality, hashing and cloning add the point to what the
 * base type compares.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Text;

internal sealed class MoveToRecord : ElementBase
{
    private readonly RecordPoint payload;

    private MoveToRecord(ElementContext context, UInt32 size, RecordPoint payload) : base(context, size)
    {
        this.payload = payload;
    }

    protected MoveToRecord(MoveToRecord source) : base(source)
    {
        payload = source.payload;
    }

    protected override Type RecordType() => typeof(MoveToRecord);

    public RecordPoint GetPayload() => payload;

    public static MoveToRecord Create(RecordPoint point)
    {
        return new MoveToRecord(ElementContext.EMR_MOVETOEX, 16u, point);
    }

    public static MoveToRecord Read(Stream stream, ElementContext context, UInt32 size)
    {
        RecordPoint point = RecordPoint.Read(stream);
        return new MoveToRecord(context, size, point);
    }

    protected override void WriteContent(Stream stream)
    {
        GetPayload().Write(stream);
    }

    public override void Render(Canvas canvas)
    {
        canvas.GetPath().MoveTo((Vector2)GetPayload(), true, false);
    }

    public override String ToString()
    {
        StringBuilder stringBuilder = new StringBuilder(StringLookup.Get(-1326005982));
        stringBuilder.Append(StringLookup.Get(-1325992996));
        // The trailing space goes before the closing brace only when AppendFields reports that it
        // wrote something, which this type's override does on every call.
        if(AppendFields(stringBuilder)) {
            stringBuilder.Append(' ');
        }

        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }

    protected override Boolean AppendFields(StringBuilder stringBuilder)
    {
        // A separator is inserted only when the base appended fields, so the point text follows
        // base output cleanly.
        if(base.AppendFields(stringBuilder)) {
            stringBuilder.Append(StringLookup.Get(-1325994642));
        }

        stringBuilder.Append(StringLookup.Get(-1325992154));
        stringBuilder.Append(GetPayload().ToString());
        return true;
    }

    public static bool operator !=(MoveToRecord left, MoveToRecord right) => !(left == right);

    /// <summary>
    /// The reference check first makes two nulls equal; a null left operand with a non-null right
    /// one yields false without calling Equals.
    /// </summary>
    public static bool operator ==(MoveToRecord left, MoveToRecord right) => (Object)left == (Object)right || (Object)left != null && left.Equals(right);

    public override Int32 GetHashCode() => base.GetHashCode() * -1521134295 + EqualityComparer<RecordPoint>.Default.GetHashCode(payload);

    public override Boolean Equals(Object other) => Equals(other as MoveToRecord);

    /// <summary>
    /// Routes base-typed comparisons through the MoveToRecord overload, where a record of another
    /// type arrives as null.
    /// </summary>
    public sealed override Boolean Equals(ElementBase other) => Equals((Object)other);

    public Boolean Equals(MoveToRecord other) => (Object)this == (Object)other || base.Equals(other) && EqualityComparer<RecordPoint>.Default.Equals(payload, other.payload);

    public override MoveToRecord Clone() => new MoveToRecord(this);
}
