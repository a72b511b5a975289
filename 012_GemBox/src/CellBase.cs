/*
 * Holds a TiffTagId key, an ExifDataType value and a flag for one entry, and leaves the stored
 * value itself to subclasses through GetValue3 and MatchesValue. The copy constructor takes the
 * key, type and flag from another instance and passes on its value. When the flag is set, it
 * passes a shallow array clone instead. Equality works at two levels: against a TiffTagId only the
 * keys are compared, while against another CellBase the key and the value must both match.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal abstract class CellBase : CloneableValue, IDeepCopy<CloneableValue>, IEquatable<TiffTagId>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ExifDataType dataType;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool frozen;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly TiffTagId key;

    public abstract object GetValue3();

    public abstract bool MatchesValue(object value);

    public abstract CloneableValue GetValue();

    protected CellBase(TiffTagId key)
    {
        this.key = key;
    }

    /// <summary>
    /// Builds the key from a CodeRef made from the source, so dataType and frozen stay at their
    /// default values.
    /// </summary>
    protected CellBase(ValueSource source)
    {
        key = new CodeRef(source);
    }

    internal CellBase(CellBase other)
    {
        Guard.hnr<CellBase>(other, StringResources.GetString(1104298105));
        dataType = other.GetDataType();
        frozen = other.IsFrozen();
        key = other.GetKey();

        // When the flag is set the value is cast to Array, so the copy gets its own array instance
        // through Array.Clone; a null value passes through as null.
        if (!other.IsFrozen())
        {
            MatchesValue(other.GetValue3());
        }
        else
        {
            Array array = (Array)other.GetValue3();
            MatchesValue(array?.Clone());
        }
    }

    public virtual ExifDataType GetDataType()
    {
        return dataType;
    }

    public virtual bool IsFrozen()
    {
        return frozen;
    }

    public TiffTagId GetKey()
    {
        return key;
    }

    public static bool operator ==(CellBase left, TiffTagId right)
    {
        return object.Equals(left, right);
    }

    public static bool operator !=(CellBase left, TiffTagId right)
    {
        return !object.Equals(left, right);
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
            return false;

        if (ReferenceEquals(this, obj))
            return true;

        if (obj is TiffTagId tagId)
            return Equals(tagId);

        // Values are compared with object.Equals, so two array values match only when they are the
        // same instance.
        return obj is CellBase other && GetKey().Equals(other.GetKey()) && object.Equals(GetValue3(), other.GetValue3());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Equals(TiffTagId other)
    {
        return GetKey().Equals(other);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override int GetHashCode()
    {
        return HashCode.Combine(GetKey(), GetValue3());
    }
}
