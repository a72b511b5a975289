/*
 * Holds a record made of a rectangle, a 32-bit flags word and an entry table, read from a stream
 * in that order. It gives the record value equality, a copy and a text form. Equality and hashing
 * both combine the base record with these three fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal sealed partial class PatternResource : Box {
    /// <summary>
    /// Used only by Read, so instances come from stream data or from Copy.
    /// </summary>
    private PatternResource(ResourceContext2 context, uint recordType, IntRect colorSpace, uint flags, EntryTable shading) : base(context, recordType) {
        this.colorSpace = colorSpace;
        this.flags = flags;
        this.shading = shading;
    }

    protected PatternResource(PatternResource other) : base(other) {
        colorSpace = other.colorSpace;
        flags = other.flags;
        shading = other.shading;
    }

    protected override System.Type GetRuntimeType() {
        return typeof(PatternResource);
    }

    public IntRect GetColorSpace() {
        return colorSpace;
    }

    public uint GetFlags() {
        return flags;
    }

    public EntryTable GetShading() {
        return shading;
    }

    /// <summary>
    /// The stream must be positioned at this record's payload. Fields are read in a fixed order:
    /// rectangle, then flags, then entry table.
    /// </summary>
    public static PatternResource Read(Stream stream, ResourceContext2 context, uint recordType) {
        IntRect bounds = IntRect.Read(stream);
        uint recordFlags = StreamExtensions5.ReadUInt32(stream);
        EntryTable table = EntryTable.Read(stream);
        return new PatternResource(context, recordType, bounds, recordFlags, table);
    }

    public override string ToString() {
        StringBuilder stringBuilder = new StringBuilder(ResourceStrings.ResolveString(1898435589));
        stringBuilder.Append(ResourceStrings.ResolveString(1898437097));
        // AppendFields here always returns true, so a space always comes before the closing brace.
        if (AppendFields(stringBuilder)) {
            stringBuilder.Append(' ');
        }
        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }

    /// <summary>
    /// A separator is written only when the base record wrote fields of its own, then this record's
    /// three fields are appended.
    /// </summary>
    protected override bool AppendFields(StringBuilder builder) {
        if (base.AppendFields(builder)) {
            builder.Append(ResourceStrings.ResolveString(1898437567));
        }
        builder.Append(ResourceStrings.ResolveString(1898438463));
        builder.Append(GetColorSpace().ToString());
        builder.Append(ResourceStrings.ResolveString(1898436372));
        builder.Append(GetFlags());
        builder.Append(ResourceStrings.ResolveString(1898437898));
        builder.Append(GetShading());
        return true;
    }

    public static bool operator !=(PatternResource left, PatternResource right) {
        return !(left == right);
    }

    /// <summary>
    /// The ReferenceEquals check first makes two nulls equal. A null left side with a non-null
    /// right side is unequal, without calling Equals.
    /// </summary>
    public static bool operator ==(PatternResource left, PatternResource right) {
        return ReferenceEquals(left, right) || (!ReferenceEquals(left, null) && left.Equals(right));
    }

    /// <summary>
    /// Fields are mixed in the same order Equals compares them.
    /// </summary>
    public override int GetHashCode() {
        return ((base.GetHashCode() * -1521134295 + EqualityComparer<IntRect>.Default.GetHashCode(colorSpace)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(flags)) * -1521134295 + EqualityComparer<EntryTable>.Default.GetHashCode(shading);
    }

    public override bool Equals(object obj) {
        return Equals(obj as PatternResource);
    }

    /// <summary>
    /// Routing through the object overload turns a Box of any other type into null through the
    /// as-cast.
    /// </summary>
    public sealed override bool Equals(Box other) {
        return Equals((object)other);
    }

    public bool Equals(PatternResource other) {
        return ReferenceEquals(this, other) || (base.Equals(other) && EqualityComparer<IntRect>.Default.Equals(colorSpace, other.colorSpace) && EqualityComparer<uint>.Default.Equals(flags, other.flags) && EqualityComparer<EntryTable>.Default.Equals(shading, other.shading));
    }

    /// <summary>
    /// The copy shares the same entry table reference rather than duplicating it.
    /// </summary>
    public override PatternResource Copy() {
        return new PatternResource(this);
    }
}
