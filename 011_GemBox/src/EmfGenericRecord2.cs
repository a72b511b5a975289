using System.Text;
using System.IO;
using External.Emf.Enums;

/// <summary>
/// A generic EMF record that carries no fields beyond its type and length.
/// </summary>
internal sealed class EmfGenericRecord2 : EmfRecord
{
    private EmfGenericRecord2(EmfRecordType type, uint length) : base(type, length)
    {
    }

    protected EmfGenericRecord2(EmfGenericRecord2 other) : base((EmfRecord)other)
    {
    }

    protected override System.Type GetRuntimeType()
    {
        return typeof(EmfGenericRecord2);
    }

    /// <summary>
    /// Creates the record from its type and length; the stream is not read.
    /// </summary>
    /// <param name="stream">The stream positioned at the record.</param>
    /// <param name="type">The EMR_RECORD type of the record to construct</param>
    /// <param name="length">The length of the record</param>
    public static EmfGenericRecord2 Create(Stream stream, EmfRecordType type, uint length)
    {
        // The record has no payload beyond its type and length, so the stream is never read and
        // its position is left as it was.
        return new EmfGenericRecord2(type, length);
    }

    /// <summary>
    /// Generate the string representation of the record.
    /// </summary>
    public override string ToString()
    {

        StringBuilder sb = new StringBuilder(StringResources.sic(1276408752));
        sb.Append(StringResources.sic(1276402836));
        if (AppendMembers(sb))
        {
            // The space before the closing brace is written only when members were appended.
            sb.Append(' ');
        }
        sb.Append('}');
        return sb.ToString();
    }

    protected override bool AppendMembers(StringBuilder sb)
    {
        return base.AppendMembers(sb);
    }

    /// <summary>
    /// Overloads the inequality operator for testing record inequality
    /// </summary>
    public static bool operator !=(EmfGenericRecord2 a, EmfGenericRecord2 b)
    {
        return !(a == b);
    }

    /// <summary>
    /// Overloads the equality operator for testing value equality
    /// </summary>
    public static bool operator ==(EmfGenericRecord2 a, EmfGenericRecord2 b)
    {
        if (ReferenceEquals(a, b))
            return true;
        // The cast to object keeps this null check from re-entering the overloaded == operator.
        if ((object)null == a)
            return false;
        return a.Equals(b);
    }

    /// <summary>
    /// Returns the hashcode of this object.
    /// </summary>
    public override int GetHashCode()
    {
        // The hash code comes from the base, matching Equals.
        return base.GetHashCode();
    }

    /// <summary>
    /// Overloads the Object.Equals method for testing value equality
    /// </summary>
    public override bool Equals(object o)
    {
        return this.Equals(o as EmfGenericRecord2);
    }

    /// <summary>
    /// Compares instance to the supplied EmfRecord object.
    /// </summary>
    public sealed override bool Equals(EmfRecord o)
    {

        // Casting to object sends the call through Equals(object), so a record of another type
        // becomes null before the typed comparison.
        return this.Equals((object)o);
    }

    /// <summary>
    /// Compares this record to another specified record.
    /// </summary>
    public bool Equals(EmfGenericRecord2 o)
    {
        if (ReferenceEquals(this, o))
            return true;
        // This type has no fields of its own, so equality rests entirely on the base comparison.
        return base.Equals((EmfRecord)o);
    }

    /// <summary>
    /// Clones the EMR object.
    /// </summary>
    /// <returns>A cloned EmfGenericRecord2</returns>
    public override EmfRecord Clone()
    {
        return new EmfGenericRecord2(this);
    }
}
