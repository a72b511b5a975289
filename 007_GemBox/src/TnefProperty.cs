/*
 * Holds one typed property as a kind, an id, a data type and a raw byte array. Typed getters and
 * setters check the declared data type and convert through BitConverter in machine byte order.
 * Boolean, integer and floating values are stored padded to 8 bytes, while strings, GUIDs, binary
 * and multi-valued data keep their own length. GetValue and GetTypedValue choose a getter by data
 * type and SetTypedValue chooses a setter, so the type fixed in the constructor governs every
 * conversion. The scalar, string and GUID getters return a default when no bytes are set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

internal abstract class TnefProperty
{
    private PropertyKind name;
    private ushort id;
    private PropertyDataType valueType;
    private PropertyFlags nestedObject;
    private byte[] bytes;

    /// <summary>
    /// Only subclasses construct instances. Name, id and data type cannot change afterwards because
    /// their setters are private.
    /// </summary>
    protected TnefProperty(PropertyKind name, ushort id, PropertyDataType valueType)
    {
        SetName(name);
        SetId(id);
        SetValueType(valueType);
    }

    public PropertyKind GetName()
    {
        return name;
    }

    private void SetName(PropertyKind value)
    {
        name = value;
    }

    public ushort GetId()
    {
        return id;
    }

    private void SetId(ushort value)
    {
        id = value;
    }

    public PropertyDataType GetValueType()
    {
        return valueType;
    }

    private void SetValueType(PropertyDataType value)
    {
        valueType = value;
    }

    public PropertyFlags GetNestedObject()
    {
        return nestedObject;
    }

    public void SetNestedObject(PropertyFlags value)
    {
        nestedObject = value;
    }

    public byte[] GetBytes()
    {
        return bytes;
    }

    public void SetBytes(byte[] value)
    {
        bytes = value;
    }

    /// <summary>
    /// Only the listed types are variable-length; every other type, including Boolean, the
    /// integers, the floats and both time types, counts as fixed-size.
    /// </summary>
    public bool HasFixedSize()
    {
        switch (GetValueType())
        {
            case PropertyDataType.Object:
            case PropertyDataType.String8:
            case PropertyDataType.String:
            case PropertyDataType.Guid:
            case PropertyDataType.Binary:
            case PropertyDataType.MultipleString8:
            case PropertyDataType.MultipleString:
            case PropertyDataType.MultipleGuid:
            case PropertyDataType.MultipleBinary:
                return false;
            default:
                return true;
        }
    }

    public bool GetBoolean()
    {
        if (GetValueType() != PropertyDataType.Boolean)
            throw new InvalidCastException("Property of type " + GetValueType().ToString() + " cannot be read as Boolean.");

        // A property with no bytes reads as false.
        if (GetBytes() == null)
            return false;

        return BitConverter.ToBoolean(GetBytes(), 0);
    }

    public TnefProperty SetBoolean(bool value)
    {
        if (GetValueType() != PropertyDataType.Boolean)
            throw new InvalidCastException("Boolean value cannot be written to property of type " + GetValueType().ToString() + ".");

        // Allocates an 8-byte buffer with only the first byte set to 1 or 0, matching the 8-byte
        // slot the other fixed-size setters produce.
        SetBytes(new byte[8]);
        Buffer.BlockCopy(BitConverter.GetBytes(value), 0, GetBytes(), 0, 1);
        return this;
    }

    public long GetInt64()
    {
        if (GetBytes() == null)
            return 0L;

        // This null check runs before the type switch, so a non-integer property with no bytes
        // returns 0 instead of throwing.
        switch (GetValueType())
        {
            case PropertyDataType.Integer16:
                // Each read uses only the leading bytes, so the 8-byte padded buffer from SetInt64
                // reads back correctly.
                return BitConverter.ToInt16(GetBytes(), 0);
            case PropertyDataType.Integer32:
                return BitConverter.ToInt32(GetBytes(), 0);
            case PropertyDataType.Integer64:
                return BitConverter.ToInt64(GetBytes(), 0);
            default:
                throw new InvalidCastException("Property of type " + GetValueType().ToString() + " cannot be read as integer.");
        }
    }

    public TnefProperty SetInt64(long value)
    {
        switch (GetValueType())
        {
            case PropertyDataType.Integer16:
                // Narrowing casts truncate without error: 70000 stored as Integer16 reads back as
                // 4464 (70000 − 65536).
                SetBytes(BitConverter.GetBytes((short)value));
                break;
            case PropertyDataType.Integer32:
                SetBytes(BitConverter.GetBytes((int)value));
                break;
            case PropertyDataType.Integer64:
                SetBytes(BitConverter.GetBytes(value));
                break;
            default:
                throw new InvalidCastException("Integer value cannot be written to property of type " + GetValueType().ToString() + ".");
        }

        // Pads a 2- or 4-byte result to 8 bytes. On a little-endian machine, Integer32 value 5
        // becomes 05 00 00 00 00 00 00 00.
        if (GetBytes().Length != 8)
        {
            byte[] data = GetBytes();
            SetBytes(new byte[8]);
            Buffer.BlockCopy(data, 0, GetBytes(), 0, data.Length);
        }

        return this;
    }

    public double GetDouble()
    {
        if (GetBytes() == null)
            return 0d;

        switch (GetValueType())
        {
            case PropertyDataType.Floating32:
                return BitConverter.ToSingle(GetBytes(), 0);
            case PropertyDataType.Floating64:
                return BitConverter.ToDouble(GetBytes(), 0);
            default:
                throw new InvalidCastException("Property of type " + GetValueType().ToString() + " cannot be read as floating point number.");
        }
    }

    public TnefProperty SetDouble(double value)
    {
        switch (GetValueType())
        {
            case PropertyDataType.Floating32:
                // The float cast loses precision, so 0.1 stored as Floating32 reads back as about
                // 0.100000001490116.
                SetBytes(BitConverter.GetBytes((float)value));
                break;
            case PropertyDataType.Floating64:
                SetBytes(BitConverter.GetBytes(value));
                break;
            default:
                throw new InvalidCastException("Floating point value cannot be written to property of type " + GetValueType().ToString() + ".");
        }

        if (GetBytes().Length != 8)
        {
            byte[] data = GetBytes();
            SetBytes(new byte[8]);
            Buffer.BlockCopy(data, 0, GetBytes(), 0, data.Length);
        }

        return this;
    }

    public DateTime GetDateTime()
    {
        // No bytes yields default(DateTime), which is year 1 with Unspecified kind.
        if (GetBytes() == null)
            return default(DateTime);

        switch (GetValueType())
        {
            case PropertyDataType.FloatingTime:
                // FloatingTime holds an OLE Automation date double, with the result marked UTC.
                // Time holds a Windows file time, counted in 100-nanosecond ticks from 1601 UTC.
                return DateTime.SpecifyKind(DateTime.FromOADate(BitConverter.ToDouble(GetBytes(), 0)), DateTimeKind.Utc);
            case PropertyDataType.Time:
                return DateTime.FromFileTimeUtc(BitConverter.ToInt64(GetBytes(), 0));
            default:
                throw new InvalidCastException("Property of type " + GetValueType().ToString() + " cannot be read as date and time.");
        }
    }

    public TnefProperty SetDateTime(DateTime value)
    {
        switch (GetValueType())
        {
            case PropertyDataType.FloatingTime:
                // The value is converted to UTC before encoding, so GetDateTime's UTC result
                // matches the original instant.
                SetBytes(BitConverter.GetBytes(value.ToUniversalTime().ToOADate()));
                break;
            case PropertyDataType.Time:
                var minFileTime = new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                // ToFileTimeUtc cannot represent instants before 1601 UTC, so such values are
                // replaced with the current time.
                SetBytes(BitConverter.GetBytes(value.ToUniversalTime() < minFileTime ? DateTime.Now.ToFileTimeUtc() : value.ToFileTimeUtc()));
                break;
            default:
                throw new InvalidCastException("Date and time value cannot be written to property of type " + GetValueType().ToString() + ".");
        }

        return this;
    }

    /// <summary>
    /// The encoding must not be null here. GetValue substitutes UTF-8, but GetTypedValue passes the
    /// encoding through as given.
    /// </summary>
    public string GetString(Encoding encoding)
    {
        var type = GetValueType();
        if (type != PropertyDataType.String8 && type != PropertyDataType.String)
            throw new InvalidCastException("Property of type " + GetValueType().ToString() + " cannot be read as string.");

        if (GetBytes() == null)
            return null;

        return encoding.GetString(GetBytes());
    }

    public TnefProperty SetString(string value, Encoding encoding)
    {
        var type = GetValueType();
        if (type != PropertyDataType.String8 && type != PropertyDataType.String)
            throw new InvalidCastException("String value cannot be written to property of type " + GetValueType().ToString() + ".");

        // Null clears the bytes, so GetString then returns null.
        if (value == null)
            SetBytes(null);
        else
            SetBytes(encoding.GetBytes(value));

        return this;
    }

    public Guid GetGuid()
    {
        if (GetValueType() != PropertyDataType.Guid)
            throw new InvalidCastException("Property of type " + GetValueType().ToString() + " cannot be read as GUID.");

        if (GetBytes() == null)
            return default(Guid);

        byte[] data;
        // A longer buffer is cut to its first 16 bytes, while a shorter one makes BlockCopy throw.
        if (GetBytes().Length == 16)
        {
            data = GetBytes();
        }
        else
        {
            data = new byte[16];
            Buffer.BlockCopy(GetBytes(), 0, data, 0, 16);
        }

        return new Guid(data);
    }

    public TnefProperty SetGuid(Guid value)
    {
        if (GetValueType() != PropertyDataType.Guid)
            throw new InvalidCastException("GUID value cannot be written to property of type " + GetValueType().ToString() + ".");

        // ToByteArray produces the 16-byte layout that the Guid(byte[]) constructor in GetGuid
        // reads back.
        SetBytes(value.ToByteArray());
        return this;
    }

    public TnefProperty SetBinary(byte[] value)
    {
        if (GetValueType() != PropertyDataType.Binary)
            throw new InvalidCastException("Property of type " + GetValueType().ToString() + " cannot hold binary data.");

        SetBytes(value);
        return this;
    }

    /// <summary>
    /// A null encoding falls back to UTF-8 for strings. Binary, object and multi-valued types
    /// return the stored array itself, not a copy, so changing it changes the property.
    /// </summary>
    public object GetValue(Encoding encoding)
    {
        switch (GetValueType())
        {
            case PropertyDataType.String8:
            case PropertyDataType.String:
                return GetString(encoding ?? Encoding.UTF8);
            case PropertyDataType.Boolean:
                return GetBoolean();
            case PropertyDataType.Integer16:
            case PropertyDataType.Integer32:
            case PropertyDataType.Integer64:
                return GetInt64();
            case PropertyDataType.Floating32:
            case PropertyDataType.Floating64:
                return GetDouble();
            case PropertyDataType.FloatingTime:
            case PropertyDataType.Time:
                return GetDateTime();
            case PropertyDataType.Guid:
                return GetGuid();
            default:
                return GetBytes();
        }
    }

    private void SetStrings(string[] values, Encoding encoding)
    {
        using (var stream = new MemoryStream())
        using (var writer = new BinaryWriter(stream))
        {
            // The layout is a 4-byte count, then each string's encoded bytes followed by an
            // encoded null character. In UTF-8, ["a","b"] gives 02 00 00 00 61 00 62 00, and
            // GetStrings reverses this.
            writer.Write(values.Length);
            foreach (string value in values)
            {
                writer.Write(encoding.GetBytes(value));
                writer.Write(encoding.GetBytes("\0"));
            }

            // Flushing before ToArray makes sure all buffered bytes are in the stream.
            writer.Flush();
            SetBytes(stream.ToArray());
        }
    }

    internal string[] GetStrings(Encoding encoding)
    {
        var type = GetValueType();
        if (type != PropertyDataType.MultipleString8 && type != PropertyDataType.MultipleString)
            throw new InvalidCastException("Property of type " + GetValueType().ToString() + " cannot be read as string.");

        // Skips the 4-byte count and leaves out the final terminator as encoded in the given
        // encoding; the remaining strings are split on null characters.
        string text = encoding.GetString(GetBytes().Skip(4).Take(GetBytes().Length - 4 - encoding.GetByteCount("\0")).ToArray());
        // A buffer holding only the count, or one empty string (count plus a single terminator),
        // decodes to no text and returns an empty array.
        if (text.Length == 0)
            return Array.Empty<string>();

        return text.Split('\0');
    }

    /// <summary>
    /// Covers fewer types than GetValue: Integer32 comes back as a long, and every unlisted type
    /// returns a copy of the bytes.
    /// </summary>
    internal object GetTypedValue(Encoding encoding)
    {
        switch (GetValueType())
        {
            case PropertyDataType.Boolean:
                return GetBoolean();
            case PropertyDataType.Integer32:
                return GetInt64();
            case PropertyDataType.Time:
                return GetDateTime();
            case PropertyDataType.String:
                return GetString(encoding);
            case PropertyDataType.MultipleString:
                return GetStrings(encoding);
            default:
                return GetBytes().Clone();
        }
    }

    /// <summary>
    /// The type argument is separate from the declared type. Boolean, Integer32, Time and String go
    /// through setters that re-check the declared type, but Binary and multi-string values are
    /// stored without that check. Unlisted types leave the bytes unchanged without error.
    /// </summary>
    internal void SetTypedValue(object value, Encoding encoding, PropertyDataType type)
    {
        switch (type)
        {
            case PropertyDataType.Boolean:
                if (value is bool)
                {
                    SetBoolean((bool)value);
                    return;
                }
                throw new InvalidCastException("Value must be a Boolean.");

            case PropertyDataType.Integer32:
                if (value is int)
                {
                    // The int widens to long here, and SetInt64 then narrows it again to match the
                    // declared integer width.
                    SetInt64((int)value);
                    return;
                }
                throw new InvalidCastException("Value must be an integer.");

            case PropertyDataType.Time:
                if (value is DateTime)
                {
                    SetDateTime((DateTime)value);
                    return;
                }
                throw new InvalidCastException("Value must be a date and time.");

            case PropertyDataType.String:
                if (value is string)
                {
                    SetString((string)value, encoding);
                    return;
                }
                throw new InvalidCastException("Value must be a string.");

            case PropertyDataType.Binary:
                if (value is byte[])
                {
                    SetBytes((byte[])value);
                    return;
                }
                throw new InvalidCastException("Value must be a byte array.");

            case PropertyDataType.MultipleString8:
            case PropertyDataType.MultipleString:
                if (value is IEnumerable<string>)
                {
                    // The collection is turned into an array so its count can be written before
                    // the strings.
                    SetStrings(((IEnumerable<string>)value).ToArray(), encoding);
                    return;
                }
                throw new InvalidCastException("Value must be a collection of strings.");
        }
    }
}
