/*
 * Base for values identified by an ExifTagId, carrying a key and a leaf flag, with subclasses
 * supplying the value through GetValue and TrySetValue. Equality works two ways: against an
 * ExifTagId only the identifier is compared, against another ComparableValue both identifier and
 * value must match, and the == and != operators go through object.Equals.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using SkiaSharp;

#region abstract class ComparableValue

internal abstract class ComparableValue : IRecordNode, XmlPayloadBase<IRecordNode>, IEquatable<ExifTagId>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly DataKind _refAccess;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool _boolReferences;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ExifTagId _collInfo;

	public abstract object GetValue();
	public abstract bool TrySetValue(object value);
	public abstract IRecordNode Copy();

	protected ComparableValue(ExifTagId collInfo)
	{
		_collInfo = collInfo;
	}

	protected ComparableValue(ValueSource2 typeInfo)
	{
		this._collInfo = new jqq(typeInfo);
	}

	/// <summary>
	/// Copies key, leaf flag and identifier; for a leaf the value is cast to Array and
	/// shallow-cloned so the copy does not share that array, and a null array stays null.
	/// </summary>
	internal ComparableValue(ComparableValue value)
	{
		Guard.NotNull<ComparableValue>(value, StringTable.GetLabel(-535578578));

		this._refAccess = value.GetKey();
		this._boolReferences = value.IsLeaf();
		this._collInfo = value.GetParent();

		if (!value.IsLeaf())
			TrySetValue(value.GetValue());
		else
		{
			System.Array temp = (System.Array)value.GetValue();
			this.TrySetValue(temp?.Clone());
		}
	}

	[SpecialName]
	public virtual DataKind GetKey()
	{
		return _refAccess;
	}

	[SpecialName]
	public virtual bool IsLeaf()
	{
		return _boolReferences;
	}

	[SpecialName]
	public ExifTagId GetParent()
	{
		return _collInfo;
	}

	/// <summary>
	/// object.Equals is true for two nulls, false when only one side is null, and otherwise calls
	/// a.Equals(b), which reaches the ExifTagId branch.
	/// </summary>
	public static bool operator ==(ComparableValue a, ExifTagId b)
	{
		return object.Equals(a, b);
	}

	public static bool operator !=(ComparableValue a, ExifTagId b)
	{
		return !object.Equals(a, b);
	}

	public override bool Equals(object obj)
	{
		if (obj == null)
			return false;

		if (object.ReferenceEquals(this, obj))
			return true;

		ExifTagId cs = obj as ExifTagId;
		if (!(cs is null))
			return this.Equals(cs);

		ComparableValue that_arr = obj as ComparableValue;

		return !(that_arr is null)
			&& GetParent().Equals(that_arr.GetParent())
			&& object.Equals(GetValue(), that_arr.GetValue());
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool Equals(ExifTagId other)
	{
		return GetParent().Equals(other);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public override int GetHashCode()
	{
		return HashBuilder.Combine(GetParent(), GetValue());
	}
}

#endregion
