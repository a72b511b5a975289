/*
 * Holds an EMF record's object identifier, a uint offset and a byte list, with record-style
 * equality, hashing, cloning and text output. Equality and hashing first defer to the EmfRecord
 * base and then fold in the three fields. Clone goes through the protected copy constructor, which
 * copies the field references, so a clone shares the same byte list object.
 */
using System.Collections.Generic;
using System.Text;

internal sealed partial class ChunkDescriptor : EmfRecord
{
    /// <summary>
    /// Stores the list reference as given, without copying its contents.
    /// </summary>
    private ChunkDescriptor(EmfRecordType owner, uint version, ObjectIdentifier marker, uint xrefStreamOffset, IReadOnlyList<byte> referenced) 
        : base(owner, version)
    {
        reference = marker;
        offset = xrefStreamOffset;
        bytes = referenced;
    }

    protected ChunkDescriptor(ChunkDescriptor source)
        : base(source)
    {
        reference = source.reference;
        offset = source.offset;
        bytes = source.bytes;
    }


    [System.Runtime.CompilerServices.SpecialName]
    protected override System.Type GetRuntimeType() => typeof(ChunkDescriptor);


    public ObjectIdentifier GetReference()
    {
        return reference;
    }

    public uint GetOffset()
    {
        return offset;
    }

    public IReadOnlyList<byte> GetBytes()
    {
        return bytes;
    }

    public override string ToString()
    {
        // Output is a prefix, an opening string, the members, a space and a closing brace; the
        // space appears because PrintMembers returns true.
        var str = new StringBuilder(ResourceStrings.GetString(-1865248126));
        {
            str.Append(ResourceStrings.GetString(-1865244562));
            if (PrintMembers(str))
            {
                str.Append(' ');
            }
            str.Append('}');
        }

        return str.ToString();
    }

    protected override bool PrintMembers(StringBuilder str)
    {
        // A separator is written only when the base class printed members of its own.
        if (base.PrintMembers(str))
        {
            str.Append(ResourceStrings.GetString(-1865244128));
        }
        str.Append(ResourceStrings.GetString(-1865248002));
        str.Append(GetReference().ToString());
        str.Append(ResourceStrings.GetString(-1865248019));
        str.Append(GetOffset().ToString());
        str.Append(ResourceStrings.GetString(-1865248035));
        // Appended as an object, so the text shows the list object's ToString rather than its
        // individual bytes.
        str.Append(GetBytes());

        return true;
    }

    public static bool operator !=(ChunkDescriptor left, ChunkDescriptor right) => !(left == right);

    public static bool operator ==(ChunkDescriptor left, ChunkDescriptor right) => left is null ? right is null : left.Equals(right);

    public override int GetHashCode()
    {
        int hashCode = base.GetHashCode();
        // Each field is folded onto the base hash with the multiplier -1521134295, so descriptors
        // that compare equal hash equally.
        hashCode = hashCode * -1521134295 + EqualityComparer<ObjectIdentifier>.Default.GetHashCode(reference);
        hashCode = hashCode * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(offset);
        hashCode = hashCode * -1521134295 + EqualityComparer<IReadOnlyList<byte>>.Default.GetHashCode(bytes);
        return hashCode;
    }
    public override bool Equals(object? other) => Equals(other as ChunkDescriptor);

    /// <summary>
    /// Base-typed comparisons go through the object overload, which casts to the typed Equals; a
    /// record of another type casts to null and compares unequal.
    /// </summary>
    public sealed override bool Equals(EmfRecord other) => Equals((object)other);
    public bool Equals(ChunkDescriptor? other)
    {
        // The byte lists are compared with their default comparer, which is reference equality
        // unless the list's type overrides Equals.
        return (object)this == other || other is not null && base.Equals(other) &&
               EqualityComparer<ObjectIdentifier>.Default.Equals(reference, other.reference) && EqualityComparer<uint>.Default.Equals(offset, other.offset)
               && EqualityComparer<IReadOnlyList<byte>>.Default.Equals(bytes, other.bytes);
    }
    public override EmfRecord Clone() => new ChunkDescriptor(this);
}
