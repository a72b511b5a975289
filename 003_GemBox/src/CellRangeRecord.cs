/*
 * Models one drawing record whose four values (an Anchor2 reference, an option, an index and a
 * count) are stored and compared by DrawingObject. This class adds its own type tag, a text form,
 * cloning, and Decompose, which hands the four values back. Equality passes from the operators and
 * Equals(object) to Equals(CellRangeRecord), which defers to the base comparison. The hash code
 * also comes from the base, so equal records hash alike.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class CellRangeRecord : DrawingObject, IEquatable<CellRangeRecord>
{
    public CellRangeRecord(Anchor2 anRef, ushort option, uint index, uint count) : base(anRef, option, index, count) { }

    // Clone constructor.
    protected CellRangeRecord(CellRangeRecord other) : base(other) { }

    [SpecialName]
    protected override Type GetRecordType()
    {
        return typeof(CellRangeRecord);
    }

    /// <summary>
    /// The record is built from the passed values alone.
    /// </summary>
    public static CellRangeRecord FromStream(System.IO.Stream pStream, Anchor2 anRef, ushort option, uint index, uint count) => new CellRangeRecord(anRef, option, index, count);

    #region ToString method

    public override void Accept(DrawingContext helper)
    {
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder(StringTable.GetLabel(-535615578));
        builder.Append(StringTable.GetLabel(-535621294));
        // The space is added only when AppendFields reports that it wrote something, so an empty
        // record ends right at the closing brace.
        if (this.AppendFields(builder))
            builder.Append(' ');
        builder.Append('}');
        return builder.ToString();
    }

    protected override bool AppendFields(StringBuilder builder)
    {
        return base.AppendFields(builder);
    }

    #endregion

    #region Equality, cloning

    public static bool operator !=(CellRangeRecord left, CellRangeRecord right)
    {
        return (!(left == right));
    }

    public static bool operator ==(CellRangeRecord left, CellRangeRecord right)
    {
        return ((object)left == (object)right || ((object)left != null && left.Equals(right)));
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        return this.Equals(obj as CellRangeRecord);
    }

    public sealed override bool Equals(DrawingObject other)
    {
        // Casting to object reaches the Equals(object) override above, which narrows the argument
        // with as, so a DrawingObject of another type arrives as null.
        return ((object)this).Equals(other);
    }

    public bool Equals(CellRangeRecord other)
    {
        return ((object)this == (object)other || base.Equals(other));
    }

    public override DrawingObject Clone()
    {
        return new CellRangeRecord(this);
    }

    #endregion

    public void Decompose(out Anchor2 anRef, out ushort option, out uint index, out uint count)
    {
        anRef = this.cmei();
        option = this.cmej();
        index = this.cmel();
        count = this.cmen();
    }
}
