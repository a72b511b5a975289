/*
 * An EMF record that carries an ObjectIdentifier, two unsigned offsets, a name and a byte list.
 * The fields are set only in the constructors and are read through getters. PrintMembers writes
 * all five after the base members. Equality checks base equality first and then each field in
 * turn, and the hash folds in the same fields in the same order, so records that are equal also
 * hash the same.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <internalonly />
internal sealed class EmfDataRecord : EmfRecord
{
	private ObjectIdentifier style;

	private uint offsetX;

	private uint offsetY;

	private string name;

	private IReadOnlyList<byte> data;

	private EmfDataRecord(EmfRecordType recordType, uint size, ObjectIdentifier style, uint offsetX, uint offsetY, string name, IReadOnlyList<byte> data)
		: base(recordType, size)
	{
		this.style = style;
		this.offsetX = offsetX;
		this.offsetY = offsetY;
		this.name = name;
		this.data = data;
	}

	protected EmfDataRecord(EmfDataRecord value)
		: base(value)
	{
		style = value.style;
		offsetX = value.offsetX;
		offsetY = value.offsetY;
		name = value.name;
		// The copy shares the same data list object, so a clone and its source refer to one byte
		// list.
		data = value.data;
	}

	protected override Type GetRecordType()
	{
		return typeof(EmfDataRecord);
	}

	public ObjectIdentifier GetStyle()
	{
		return style;
	}

	public uint GetOffsetX()
	{
		return offsetX;
	}

	public uint GetOffsetY()
	{
		return offsetY;
	}

	public string GetName()
	{
		return name;
	}

	public IReadOnlyList<byte> GetData()
	{
		return data;
	}

	public override string ToString()
	{
		StringBuilder builder = new StringBuilder(ResourceStrings.GetString(-1865248508));
		builder.Append(ResourceStrings.GetString(-1865244562));
		if (PrintMembers(builder))
		{
			builder.Append(' ');
		}
		builder.Append('}');
		return builder.ToString();
	}

	protected override bool PrintMembers(StringBuilder builder)
	{
		// Base members are written first. The separator is added only if the base wrote something,
		// so no stray separator leads the text.
		if (base.PrintMembers(builder))
		{
			builder.Append(ResourceStrings.GetString(-1865244128));
		}
		builder.Append(ResourceStrings.GetString(-1865248002));
		builder.Append(GetStyle().ToString());
		builder.Append(ResourceStrings.GetString(-1865248385));
		builder.Append(GetOffsetX().ToString());
		builder.Append(ResourceStrings.GetString(-1865248019));
		builder.Append(GetOffsetY().ToString());
		builder.Append(ResourceStrings.GetString(-1865248405));
		builder.Append(GetName());
		builder.Append(ResourceStrings.GetString(-1865248035));
		// StringBuilder.Append(object) writes the list's ToString text, not its individual byte
		// values.
		builder.Append(GetData());
		// This always returns true because the record's own members are always written, so
		// ToString always adds the space before the closing brace.
		return true;
	}

	public static bool operator !=(EmfDataRecord a, EmfDataRecord b)
	{
		return !(a == b);
	}

	public static bool operator ==(EmfDataRecord a, EmfDataRecord b)
	{
		return (object)a == b || ((object)a != null && a.Equals(b));
	}

	public override int GetHashCode()
	{
		// Each step multiplies the running hash by -1521134295 and adds the next field's hash. The
		// order is base, style, offsetX, offsetY, name, data, which matches the order Equals uses.
		return ((((base.GetHashCode() * -1521134295 + EqualityComparer<ObjectIdentifier>.Default.GetHashCode(style)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(offsetX)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(offsetY)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(name)) * -1521134295 + EqualityComparer<IReadOnlyList<byte>>.Default.GetHashCode(data);
	}

	public override bool Equals(object value)
	{
		return Equals(value as EmfDataRecord);
	}

	public sealed override bool Equals(EmfRecord value)
	{
		return Equals((object)value);
	}

	public bool Equals(EmfDataRecord other)
	{
		// Data is compared by the list type's own Equals, so two lists holding equal bytes match
		// only if that list type treats them as equal.
		return (object)this == other || (base.Equals(other) && EqualityComparer<ObjectIdentifier>.Default.Equals(style, other.style) && EqualityComparer<uint>.Default.Equals(offsetX, other.offsetX) && EqualityComparer<uint>.Default.Equals(offsetY, other.offsetY) && EqualityComparer<string>.Default.Equals(name, other.name) && EqualityComparer<IReadOnlyList<byte>>.Default.Equals(data, other.data));
	}

	public override EmfRecord Clone()
	{
		return new EmfDataRecord(this);
	}
}
