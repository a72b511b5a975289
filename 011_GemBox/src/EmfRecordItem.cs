/*
 * Models an EMF record that holds only the type and size kept by the EmfRecord base; equality,
 * hashing, member printing and copying all defer to the base.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using External.Emf.Enums;

internal sealed class EmfRecordItem : EmfRecord
{
	private EmfRecordItem(EmfRecordType recType, uint recSize)
		: base(recType, recSize)
	{
	}

	protected EmfRecordItem(EmfRecordItem other)
		: base(other)
	{
	}

	[SpecialName]
	protected override Type GetRuntimeType()
	{
		return typeof(EmfRecordItem);
	}

	public static EmfRecordItem Create(Stream stream, EmfRecordType recType, uint recSize)
	{
		return new EmfRecordItem(recType, recSize);
	}

	public override string ToString()
	{
		// A space goes before the closing brace only when AppendMembers reports it wrote members.
		StringBuilder stringBuilder = new StringBuilder(StringResources.sic(1276397371));
		stringBuilder.Append(StringResources.sic(1276402836));
		if (AppendMembers(stringBuilder))
		{
			stringBuilder.Append(' ');
		}
		stringBuilder.Append('}');
		return stringBuilder.ToString();
	}

	protected override bool AppendMembers(StringBuilder builder)
	{
		return base.AppendMembers(builder);
	}

	public static bool operator !=(EmfRecordItem left, EmfRecordItem right)
	{
		return !(left == right);
	}

	public static bool operator ==(EmfRecordItem left, EmfRecordItem right)
	{
		// Casting to object compares references instead of calling this operator again, so a null
		// left side never reaches Equals.
		return left == (object)right || (left != (object)null && left.Equals(right));
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as EmfRecordItem);
	}

	public sealed override bool Equals(EmfRecord other)
	{
		// Casting this to object dispatches to the Equals(object) override, which narrows other to
		// EmfRecordItem.
		return ((object)this).Equals((object)other);
	}

	public bool Equals(EmfRecordItem other)
	{
		return this == (object)other || base.Equals((EmfRecord)other);
	}

	public override EmfRecord CopyRecord()
	{
		return new EmfRecordItem(this);
	}
}
