using System;
using System.IO;
using System.Text;

using External.Emf.Enums;

///<summary>
/// <para>Serves as a generic record class for records without a specific type.</para>
///</summary>
internal sealed class GenericEmfRecord : EmfRecordBase
{
    ///<summary>
    ///Ctor.
    ///</summary>
    ///<param name="type"></param>
    ///<param name="size"></param>
	private GenericEmfRecord(External.Emf.Enums.EmfRecordType type, uint size) : base(type, size)
	{
	}

    ///<summary>
    ///Ctor.
    ///</summary>
    ///<param name="other"></param>
    protected GenericEmfRecord(GenericEmfRecord other) : base(other)
    {
    }

    ///<summary>
    ///Returns this instance's type.
    ///</summary>
    protected override Type GetClrType()
    {
        return typeof(GenericEmfRecord);
    }

    ///<summary>
    ///Returns an instance of the <see cref="GenericEmfRecord"/> class initialized by use of the specified arguments.
    ///</summary>
    ///<param name="stream"></param>
    ///<param name="type"></param>
    ///<param name="size"></param>
    public static GenericEmfRecord Create(Stream stream, External.Emf.Enums.EmfRecordType type, uint size)
    {
        return new GenericEmfRecord(type, size);
    }

    ///<summary>
    ///Accepts a visitor.
    ///</summary>
    ///<param name="visitor"></param>
    public override void Accept(IEmfVisitor visitor)
    {
    }

    ///<summary>
    ///Returns a string that represents the current object.
    ///</summary>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder(StringTable.bdhz(-292697884));
        sb.Append(StringTable.bdhz(-292685425));
            
        // The space before the closing brace is added only when at least one field was written.
        if (AppendFields(sb))
            sb.Append(' ');
            
        sb.Append('}');

		return sb.ToString();
    }

    ///<summary>
    ///Appends fields to a StringBuilder.
    ///</summary>
    ///<param name="sb"></param>
    ///<returns>
    ///true if any fields were appended to the StringBuilder, false otherwise.
    ///</returns>
    protected override bool AppendFields(StringBuilder sb)
    {
        return base.AppendFields(sb);    
    }

    public static bool operator !=(GenericEmfRecord a, GenericEmfRecord b)
    {
        return !(a == b);
    }

    public static bool operator ==(GenericEmfRecord a, GenericEmfRecord b)
    {
        // The reference check comes first so that two nulls compare equal and a null left operand
        // never has Equals called on it.
        return ReferenceEquals(a,b) || (!ReferenceEquals(a, null) && a.Equals(b));
    }

    ///<summary>
    ///Serves as the default hash function.
    ///</summary>
    public override int GetHashCode()
    {
        // Equality is decided by the base comparison, so hashing is left to the base as well,
        // keeping equal records on equal hash codes.
        return base.GetHashCode();
    }
    
    public override bool Equals(object obj)
    {
        return Equals(obj as GenericEmfRecord);
    }

    public sealed override bool Equals(EmfRecordBase other)
    {
        // Routes through the virtual Equals(object), so an argument that is not a GenericEmfRecord
        // becomes null through the 'as' cast before the base comparison runs.
        return ((object)this).Equals(other);
    }

    public bool Equals(GenericEmfRecord other)
    {
        // Same-instance comparisons return true without running the base field comparison.
        return ReferenceEquals(this, other) || base.Equals((EmfRecordBase)other);
    }

    ///<summary>
    ///Creates a new object that is a copy of the current instance.
    ///</summary>
    public override EmfRecordBase Clone()
    {
        // Copies through the copy constructor, so the clone has the same type and size.
        return new GenericEmfRecord(this);
    }
}
