using System;
using System.IO;
using System.Text;

/// <summary>
/// Record with nothing after its header. Equality, hash and text come from the base class only.
/// </summary>
internal sealed class EmfBasicRecord : Box
{
    private EmfBasicRecord(ResourceContext2 recordType, uint size) : base(recordType, size)
    {
    }

    protected EmfBasicRecord(EmfBasicRecord other) : base(other)
    {
    }

    protected override Type GetRuntimeType()
    {
        return typeof(EmfBasicRecord);
    }

    /// <summary>
    /// The stream is not read, because the record carries no content after the header. Its position
    /// is left unchanged.
    /// </summary>
    public static EmfBasicRecord Create(Stream stream, ResourceContext2 recordType, uint size)
    {
        return new EmfBasicRecord(recordType, size);
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder(ResourceStrings.ResolveString(1898434344));
        builder.Append(ResourceStrings.ResolveString(1898437097));
        if (AppendFields(builder))
        {
            builder.Append(' ');
        }

        builder.Append('}');
        return builder.ToString();
    }

    /// <summary>
    /// Passes the base result through. When it is false, ToString omits the space before the
    /// closing brace.
    /// </summary>
    protected override bool AppendFields(StringBuilder builder)
    {
        return base.AppendFields(builder);
    }

    /// <summary>
    /// Determines whether two instances are not equal.
    /// </summary>
    /// <param name="left">The first <see cref="EmfBasicRecord" /> instance.</param>
    /// <param name="right">The second <see cref="EmfBasicRecord" /> instance.</param>
    /// <returns>
    /// <c>true</c> if instances are unequal; otherwise, <c>false</c>.
    /// </returns>
    public static bool operator !=(EmfBasicRecord left, EmfBasicRecord right)
    {
        return !(left == right);
    }

    /// <summary>
    /// Determines whether two instances are equal.
    /// </summary>
    /// <param name="left">The first <see cref="EmfBasicRecord" /> instance.</param>
    /// <param name="right">The second <see cref="EmfBasicRecord" /> instance.</param>
    /// <returns>
    /// <c>true</c> if the instances are equal; otherwise, <c>false</c>.
    /// </returns>
    public static bool operator ==(EmfBasicRecord left, EmfBasicRecord right)
    {
        // Reference comparison first makes two nulls equal. The object casts keep this from
        // calling the overloaded operator again.
        return (object)left == right || ((object)left != null && left.Equals(right));
    }

    public override int GetHashCode()
    {
        // Only the base hash, since no fields are added. This matches Equals(EmfBasicRecord).
        return base.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as EmfBasicRecord);
    }

    public sealed override bool Equals(Box other)
    {
        // The virtual object.Equals reaches Equals(object), so any Box that is not an
        // EmfBasicRecord compares unequal.
        return ((object)this).Equals((object)other);
    }

    /// <summary>
    /// Determines whether this instance is equal to another instance.
    /// </summary>
    /// <param name="other">The <see cref="EmfBasicRecord" /> instance.</param>
    /// <returns><c>true</c> if the instance is equal to other; otherwise, <c>false</c>.</returns>
    public bool Equals(EmfBasicRecord other)
    {
        return (object)this == other || (base.Equals(other));
    }

    public override EmfBasicRecord Copy()
    {
        return new EmfBasicRecord(this);
    }
}
