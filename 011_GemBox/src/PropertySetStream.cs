/*
 * Parses an OLE property set stream into one section, or two when Version is 2. The header gives
 * each section's absolute offset. Each section then reads its table of property id and offset
 * pairs. The code page property is read before all the others, and each value runs up to the next
 * offset in that table. Values come out as raw PropertyValue bytes or, for id 0, as a
 * PropertyDictionary of names. GetValue later finds a value by id through a lazily built index.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Represents an OLE Property set (<c>PROPERTYSET</c> structure).
/// </summary>
/// <remarks>https://learn.microsoft.com/openspecs/windows_protocols/ms-oleps/1b90a742-df07-419d-a290-dcb9a444acc1</remarks>
internal sealed class PropertySetStream
{
    /// <summary>
    /// The property set version.
    /// </summary>
    public uint Version;

    /// <summary>
    /// The format identifier of the first property set.
    /// </summary>
    public Guid FormatId;

    /// <summary>
    /// Absolute position in the stream; the constructor seeks there before reading the first
    /// section.
    /// </summary>
    public uint FirstSectionOffset;

    /// <summary>
    /// Filled only when Version is 2; otherwise this stays Guid.Empty, SecondSectionOffset stays 0
    /// and SecondSection stays null.
    /// </summary>
    public Guid SecondFormatId;

    public uint SecondSectionOffset;

    public PropertySection FirstSection;

    public PropertySection SecondSection;

    public PropertySetStream(OleStream source)
    {
        StructuredReader reader = new OleStreamReader(source);

        // The first three reads are discarded. After them the 16-byte CLSID is skipped.
        reader.__nd14cbe2059f8898d78796bc0();
        reader.__nd14cbe2059f8898d78796bc0();
        reader.__nd894877fb01cee3665692912();
        reader.__n7e22dff720d4806e0f0e8882(16); // CLSID
        Version = reader.__nd894877fb01cee3665692912(); // Version
        FormatId = new Guid(reader.__n7e22dff720d4806e0f0e8882(16)); // FMTID0
        FirstSectionOffset = reader.__nd894877fb01cee3665692912(); // Offset1

        if (Version == 2)
        {
            SecondFormatId = new Guid(reader.__n7e22dff720d4806e0f0e8882(16)); // FMTID1
            SecondSectionOffset = reader.__nd894877fb01cee3665692912(); // Offset2
        }

        // Each section records this position as its StartOffset, so the offsets stored inside it
        // are relative to its own header.
        reader.__n78505c7294b19fdd84e9e2ba().Position = FirstSectionOffset;
        this.FirstSection = new PropertySection(reader);

        if (Version == 2)
        {
            reader.__n78505c7294b19fdd84e9e2ba().Position = SecondSectionOffset;
            this.SecondSection = new PropertySection(reader);
        }
    }

    public sealed class PropertyValue
    {
        public VariantType VarType;

        public byte[] Data;

        /// <summary>
        /// After the type and its padding, everything up to sectionEnd is taken, so Data can
        /// include trailing alignment bytes. For example, with the position at 100 after the
        /// padding and sectionEnd at 120, Data holds 20 bytes.
        /// </summary>
        public PropertyValue(StructuredReader reader, long sectionEnd)
        {
            // The value's type or VARIANT type (VARTYPE).
            this.VarType = (VariantType)reader.__nd14cbe2059f8898d78796bc0();
            reader.__nd14cbe2059f8898d78796bc0(); // Padding
            this.Data = reader.__n7e22dff720d4806e0f0e8882((int)(sectionEnd - reader.__n78505c7294b19fdd84e9e2ba().Position));
        }

        /// <summary>
        /// Only VT_LPSTR and VT_LPWSTR are decoded; every other type returns null.
        /// </summary>
        public string GetString(Encoding encoding)
        {
            return ReadString(VarType, Data, 0, encoding);
        }

        /// <summary>
        /// Reads the first 8 bytes as a FILETIME whatever VarType says.
        /// </summary>
        public DateTime GetDateTime()
        {
            return ReadFileTime(Data, 0);
        }

        private static string ReadString(VariantType type, byte[] value, int offset, Encoding encoding)
        {
            switch (type)
            {
                case VariantType.VT_LPSTR: // ANSI string
                    return ReadAnsiString(value, offset, encoding);

                case VariantType.VT_LPWSTR:
                    return ReadUnicodeString(value, offset);
            }

            return null;
        }

        /// <summary>
        /// Reads an <c>ANSI string</c>.
        /// </summary>
        /// <param name="bytes">The byte array.</param>
        /// <param name="offset">The offset into the <paramref name="bytes"/> byte array.</param>
        /// <param name="encoding">The encoding of the string.</param>
        /// <returns>The ANSI string.</returns>
        private static string ReadAnsiString(byte[] bytes, int offset, Encoding encoding)
        {
            // Skip the 4 byte length and read up to the terminating null.
            int start = offset + sizeof(uint);
            // Code page 1200 is UTF-16 little-endian, so a single zero byte can be half of a
            // character. The scan steps two bytes at a time until both bytes are zero; for bytes
            // 41 00 42 00 00 00 after the length, end is start + 4, giving two characters. Other
            // encodings stop at the first zero byte. With no zero byte, IndexOf returns -1, the
            // count turns negative and GetString throws. The 4-byte length itself is never used.
            if (encoding.CodePage == 1200)
            {
                // UTF-16 text ends at a zero character on a 2-byte boundary.
                int end = start;
                while (bytes[end] != 0 || bytes[end + 1] != 0)
                {
                    end += 2;
                }
                return encoding.GetString(bytes, start, end - start);
            }
            return encoding.GetString(bytes, start, Array.IndexOf<byte>(bytes, 0, start) - start);
        }

        /// <summary>
        /// Reads a <c>Unicode string</c>.
        /// </summary>
        /// <param name="bytes">The byte array.</param>
        /// <param name="offset">The offset into the <paramref name="bytes"/> byte array.</param>
        /// <returns>
        /// The Unicode string.
        /// </returns>
        private static string ReadUnicodeString(byte[] bytes, int offset)
        {
            // The character count includes the terminating null.
            return Encoding.Unicode.GetString(bytes, offset + sizeof(uint), (BitConverter.ToInt32(bytes, offset) - 1) * 2);
        }

        private static DateTime ReadFileTime(byte[] bytes, int offset)
        {
            // FILETIME ticks and DateTime ticks are both 100-nanosecond units, so the value is
            // added directly to the 1601 UTC origin; 864000000000 adds exactly one day.
            long ticks = BitConverter.ToInt64(bytes, offset);

            return new DateTime(1601, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc).AddTicks(ticks);
        }

        public override string ToString()
        {
            return string.Format(null, StringTable.bvwc(-1060877050), VarType, Data.Length);
        }
    }

    /// <summary>
    /// Represents a property set section.
    /// </summary>
    /// <remarks>
    /// Implements the basic functionality to read a property set section.
    /// <para>Each property identifier and offset pair as specified by the header is read into an array.</para>
    /// <para>Format: Header (Structure) + PropertyIDOffset (Array) + Property (Array).</para></remarks>
    public sealed class PropertySection : IValueSink
    {
        /// <summary>
        /// Stays null until the first GetValue call builds it.
        /// </summary>
        private IDictionary<uint, int> indexById = null;

        /// <summary>
        /// The byte size of the section.
        /// </summary>
        public uint Size;

        /// <summary>
        /// The number of properties in this section.
        /// </summary>
        public uint Count;

        /// <summary>
        /// The property identifier and offset pairs.
        /// <para>Identifier 0 is the dictionary and identifier 1 is the code page.</para>
        /// </summary>
        public PropertyIdOffset[] Entries;

        /// <summary>
        /// The property values, each either a <see cref="PropertyValue"/> or a <see cref="PropertyDictionary"/>.
        /// </summary>
        public object[] Values;

        /// <summary>
        /// Absolute stream position of the section header; every entry offset is added to it before
        /// seeking.
        /// </summary>
        internal long StartOffset;

        private short codePage = 0;

        private Encoding encoding = null;

        /// <summary>
        /// Reads the section size and entry count first. The entry table follows, then the code
        /// page value, then every value in table order.
        /// </summary>
        internal PropertySection(StructuredReader reader)
        {
            this.StartOffset = reader.__n78505c7294b19fdd84e9e2ba().Position;
            this.Size = reader.__nd894877fb01cee3665692912();
            this.Count = reader.__nd894877fb01cee3665692912();

            // Each Property ID, Offset pair takes 8 bytes within the section.
            if ((ulong)this.Count * 8 > this.Size)
            {
                throw new InvalidDataException();
            }

            // Stays -1 when no entry has id 1. If several do, the last one wins.
            int codePageIndex = -1;

            // The array of Property ID, Offset just follows the header, 4 bytes for the ID and Offset (8 bytes total) for 'n' Propetries.
            this.Entries = new PropertyIdOffset[this.Count];

            for (int i = 0; i < this.Entries.Length; ++i)
            {
                var pid = new PropertyIdOffset(reader.__nd894877fb01cee3665692912(), reader.__nd894877fb01cee3665692912());

                this.Entries[i] = pid;

                if (pid.Id == 1)
                {
                    codePageIndex = i;
                }
            }

            // The code page is read first so that strings can be decoded.
            if (codePageIndex >= 0)
            {
                // Must happen before the loop below: GetEncoding, which the id 0 dictionary uses,
                // caches its encoding on first use and would otherwise lock in the default
                // codePage of 0. Data already starts after the type and padding, so its first two
                // bytes are the code page. The loop then reads this property a second time.
                this.codePage = BitConverter.ToInt16(((PropertyValue)ReadProperty(codePageIndex, reader)).Data, 0);
            }

            // Now read in the properties given the ID-Offset pairs.
            this.Values = new object[this.Count];

            for (int i = 0; i < this.Values.Length; ++i)
            {
                this.Values[i] = ReadProperty(i, reader);
            }
        }

        internal Encoding GetEncoding()
        {
            if (this.encoding == null)
            {
                try
                {
                    // The cast to ushort restores code pages stored above short.MaxValue; 65001
                    // arrives as -535 and becomes 65001 again. Mapping 1200 to the
                    // Encoding.Unicode instance is what lets PropertyDictionary recognise it by
                    // reference.
                    this.encoding = this.codePage == 1200 ? Encoding.Unicode : Encoding.GetEncoding((ushort)this.codePage);
                }
                catch
                {
                    // Unknown CodePage?
                    this.encoding = Encoding.GetEncoding(1250);
                }
            }

            return this.encoding;
        }

        private object ReadProperty(int index, StructuredReader reader)
        {
            object value = null;
            PropertyIdOffset pid = this.Entries[index];

            // Seeks to each entry before reading, so entries can be read in any order, including
            // the early code page read.
            reader.__n78505c7294b19fdd84e9e2ba().Position = this.StartOffset + pid.Offset;

            if (pid.Id == 0) // Dictionary of PropertyID and values where the name is encoded.
            {
                value = new PropertyDictionary(reader, this.GetEncoding());
            }
            else // Generic type-value pair.
            {
                value = new PropertyValue(reader, this.StartOffset + this.GetNextOffset(this.Entries[index].Offset));
            }

            return value;
        }

        /// <summary>
        /// Finds the offset (byte) for the next entity (i.e. dictionary, value etc.).
        /// <para>The nearest <see cref="PropertyIdOffset.Offset"/> after the given one is used, or the section size if there is none.</para>
        /// </summary>
        /// <param name="index">The offset of the current entity.</param>
        /// <returns>The offset at which the current entity ends.</returns>
        private long GetNextOffset(long index)
        {
            long result = this.Size;

            foreach (PropertyIdOffset pid in this.Entries)
            {
                if (pid.Offset > index && pid.Offset < result)
                {
                    result = pid.Offset;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets a specified property object.
        /// </summary>
        /// <param name="propertyId">The property identifier.</param>
        /// <returns>The property object, or <c>null</c> if there is none.</returns>
        public object GetValue(uint propertyId)
        {
            if (this.indexById == null)
            {
                this.indexById = new Dictionary<uint, int>(capacity: this.Entries.Length);

                for (int i = 0; i < this.Entries.Length; ++i)
                {
                    this.indexById[this.Entries[i].Id] = i;
                }
            }

            if (!this.indexById.TryGetValue(propertyId, out int index))
            {
                return null;
            }

            return this.Values[index];
        }

        /// <summary>
        /// A null result passes through, but asking for id 0 throws InvalidCastException because
        /// that value is a PropertyDictionary.
        /// </summary>
        public PropertyValue GetProperty(uint propertyId)
        {
            return (PropertyValue)this.GetValue(propertyId);
        }

        /// <summary>
        /// The visitor must implement IApplier&lt;PropertySection&gt;, or the cast throws
        /// InvalidCastException. The cast through object also lets a struct T be converted.
        /// </summary>
        public void Convert<T>(T visitor)
        {
            ((IApplier<PropertySection>)(object)visitor).Apply(this);
        }
    }

    public sealed class PropertyDictionary
    {
        /// <summary>
        /// The number of entries.
        /// </summary>
        public uint Count;

        /// <summary>
        /// Value containing the dictionary of properties.
        /// </summary>
        public PropertyName[] Entries;

        /// <summary>
        /// Each entry is a key, a length that counts the terminator, the name bytes (twice as many
        /// for Unicode) and the terminator, which is one skip call or two for Unicode. Unicode
        /// entries are then padded to a 4-byte boundary.
        /// </summary>
        public PropertyDictionary(StructuredReader reader, Encoding encoding)
        {
            this.Count = reader.__nd894877fb01cee3665692912(); // Count
            List<PropertyName> entries = new List<PropertyName>();

            for (uint i = 0; i < this.Count; ++i)
            {
                uint key = reader.__nd894877fb01cee3665692912(); // Key
                // The stored length includes the terminator, which the skip calls below consume
                // separately.
                uint length = reader.__nd894877fb01cee3665692912() - 1; // Length

                byte[] name = reader.__n7e22dff720d4806e0f0e8882((int)(encoding == Encoding.Unicode ? length * 2 : length)); // name
                reader.__n85c217d049878a7f256c5e6c(); // Padding char
                // This is a reference comparison, since Encoding does not overload ==. It matches
                // only because GetEncoding returns the Encoding.Unicode instance for code page
                // 1200.
                if (encoding == Encoding.Unicode)
                    reader.__n85c217d049878a7f256c5e6c(); // Padding char

                if (encoding == Encoding.Unicode)
                {
                    // A 2-character name gives 4 + 2 = 6 bytes, so 4 - 2 = 2 padding bytes are
                    // skipped. A 3-character name gives 8 bytes and a result of 4, which means
                    // already aligned, so nothing is skipped.
                    int read_bytes = 4 - ((name.Length + 2) % 4);
                    if (read_bytes != 4)
                        reader.__n7e22dff720d4806e0f0e8882(read_bytes);
                }

                string tmp = encoding.GetString(name);
                // Cuts the name at the first embedded null, if any.
                int index = tmp.IndexOf('\0');

                if (index >= 0)
                {
                    tmp = tmp.Substring(0, index);
                }

                entries.Add(new PropertyName(key, tmp));
            }

            this.Entries = entries.ToArray();
        }
    }
    /// <summary>
    /// Represents a property (<c>DICTIONARYENTRY</c>).
    /// </summary>
    public struct PropertyName
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly uint Id;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly string Name;

        public PropertyName(uint key, string value)
        {
            this.Id = key;
            this.Name = value;
        }

        public override string ToString()
        {
            return string.Format(null, StringTable.bvwc(-1060876802), Id, Name);
        }
    }

    /// <summary>
    /// Specifies a property identifier and the offset of its value within the section.
    /// </summary>
    public struct PropertyIdOffset
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly uint Id;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly uint Offset;

        /// <summary>
        /// a is the property id and b is its value's offset, relative to the section start.
        /// </summary>
        public PropertyIdOffset(uint a, uint b)
        {
            this.Id = a;
            this.Offset = b;
        }

        public override string ToString()
        {
            return string.Format(null, StringTable.bvwc(-1060876847), Id, Offset);
        }
    }

    public enum VariantType : uint
    {
        /// <summary>
        /// [UT]
        /// <para>Nothing.</para>
        /// </summary>
        VT_EMPTY = 0,

        /// <summary>
        /// [UT]
        /// <para>SQL style Null.</para>
        /// </summary>
        VT_NULL = 1,

        /// <summary>
        /// [V][T]
        /// <para>2 byte signed integer.</para>
        /// </summary>
        VT_I2 = 2,

        /// <summary>
        /// [V][T][P]
        /// <para>4 byte signed integer.</para>
        /// </summary>
        VT_I4 = 3,

        /// <summary>
        /// [V][T]
        /// <para>4 byte real.</para>
        /// </summary>
        VT_R4 = 4,

        /// <summary>
        /// [V][T][P]
        /// <para>8 byte real.</para>
        /// </summary>
        VT_R8 = 5,

        /// <summary>
        /// [V][T][P]
        /// <para>
        /// Currency.
        /// <para>8 - byte two's complement integer(scaled by 10, 000 to give a fixed 4 place decimal point).</para>
        /// </para>
        /// </summary>
        VT_CY = 6,

        /// <summary>
        /// [V][T][P]
        /// <para>
        /// Date.
        /// <para>8 byte real.Integer part is signed number of days since 12 / 30 / 1899.Fractional part is fraction of 24 hour day.</para>
        /// </para>
        /// </summary>
        VT_DATE = 7,

        /// <summary>
        /// [V][T][P]
        /// <para>OLE Automation string.</para>
        /// </summary>
        VT_BSTR = 8,

        /// <summary>
        /// [V][T]
        /// <para>SCODE.</para>
        /// </summary>
        VT_ERROR = 10,

        /// <summary>
        /// [V][T]: True=-1, False=0.
        /// </summary>
        VT_BOOL = 11,

        /// <summary>
        /// [V][T][P]
        /// <para>16 byte fixed point, scaled by 10,000.</para>
        /// </summary>
        VT_DECIMAL = 14,

        /// <summary>
        /// [T]: signed char.
        /// </summary>
        VT_I1 = 16,

        /// <summary>
        /// [T]:      unsigned char.
        /// </summary>
        VT_UI1 = 17,

        /// <summary>
        /// [T]: unsigned short.
        /// </summary>
        VT_UI2 = 18,

        /// <summary>
        /// [T]: unsigned int.
        /// </summary>
        VT_UI4 = 19,

        /// <summary>
        /// [T]: signed 64 - bit int.
        /// </summary>
        VT_I8 = 20,

        /// <summary>
        /// [T]: unsigned 64 - bit int.
        /// </summary>
        VT_UI8 = 21,

        /// <summary>
        /// [T]:    signed machine int.
        /// </summary>
        VT_INT = 22,

        /// <summary>
        /// [T]: unsigned machine int.
        /// </summary>
        VT_UINT = 23,

        /// <summary>
        /// [V][T][P]
        /// <para>LPSTR - Null-terminated string.</para>
        /// </summary>
        VT_LPSTR = 30,

        /// <summary>
        /// [V][T][P]
        /// <para>LPWSTR - Null-terminated string.</para>
        /// </summary>
        VT_LPWSTR = 31,

        /// <summary>
        /// [P][T]: FILETIME-8 - byte counts of 100 - nanosecond intervals.
        /// </summary>
        VT_FILETIME = 64,

        /// <summary>
        /// [P]: Length prefixed bytes.
        /// </summary>
        VT_BLOB = 65,

        /// <summary>
        /// [P]: Name of the stream follows.
        /// </summary>
        VT_STREAM = 66,

        /// <summary>
        /// [P]: Name of the storage follows.
        /// </summary>
        VT_STORAGE = 67,

        /// <summary>
        /// [P]: Stream contains an object.
        /// </summary>
        VT_STREAMED_Object = 68,

        /// <summary>
        /// [P]: Storage contains an object.
        /// </summary>
        VT_STORED_Object = 69,

        /// <summary>
        /// [P]: Blob contains an object.
        /// </summary>
        VT_BLOB_Object = 70,

        /// <summary>
        /// [P]: Clipboard format.
        /// </summary>
        VT_CF = 71,

        /// <summary>
        /// [P]: A Class ID.
        /// </summary>
        VT_CLSID = 72,

        /// <summary>
        /// [P]: Simple counted array.
        /// </summary>
        VT_VERSIONED_STREAM = 73,

        /// <summary>
        /// From here on, each value adds the vector flag 0x1000 (4096) to a base type; 4098 is 4096
        /// + 2, a vector of VT_I2.
        /// </summary>
        VT_VECTOR_Of_VT_I2 = 4098,

        VT_VECTOR_Of_VT_I4 = 4099,

        VT_VECTOR_Of_VT_R4 = 4100,

        VT_VECTOR_Of_VT_R8 = 4101,

        VT_VECTOR_Of_VT_CY = 4102,

        VT_VECTOR_Of_VT_DATE = 4103,

        VT_VECTOR_Of_VT_BSTR = 4104,

        VT_VECTOR_Of_VT_ERROR = 4106,

        VT_VECTOR_Of_VT_BOOL = 4107,

        VT_VECTOR_Of_VT_VARIANT = 4108,

        VT_VECTOR_Of_VT_I1 = 4112,

        VT_VECTOR_Of_VT_UI1 = 4113,

        VT_VECTOR_Of_VT_UI2 = 4114,

        VT_VECTOR_Of_VT_UI4 = 4115,

        VT_VECTOR_Of_VT_I8 = 4116,

        VT_VECTOR_Of_VT_UI8 = 4117,

        VT_VECTOR_Of_VT_LPSTR = 4126,

        VT_VECTOR_Of_VT_LPWSTR = 4127,

        VT_VECTOR_Of_VT_FILETIME = 4160,

        VT_VECTOR_Of_VT_CF = 4167,

        VT_VECTOR_Of_VT_CLSID = 4168,

        /// <summary>
        /// The array flag 0x2000 (8192) works the same way; 8194 is 8192 + 2, an array of VT_I2.
        /// </summary>
        VT_ARRAY_Of_VT_I2 = 8194,

        VT_ARRAY_Of_VT_I4 = 8195,

        VT_ARRAY_Of_VT_R4 = 8196,

        VT_ARRAY_Of_VT_R8 = 8197,

        VT_ARRAY_Of_VT_CY = 8198,

        VT_ARRAY_Of_VT_DATE = 8199,

        VT_ARRAY_Of_VT_BSTR = 8200,

        VT_ARRAY_Of_VT_ERROR = 8202,

        VT_ARRAY_Of_VT_BOOL = 8203,

        VT_ARRAY_Of_VT_VARIANT = 8204,

        VT_ARRAY_Of_VT_DECIMAL = 8206,

        VT_ARRAY_Of_VT_I1 = 8208,

        VT_ARRAY_Of_VT_UI1 = 8209,

        VT_ARRAY_Of_VT_UI2 = 8210,

        VT_ARRAY_Of_VT_UI4 = 8211,

        VT_ARRAY_Of_VT_INT = 8214,

        VT_ARRAY_Of_VT_UINT = 8215,
    }
}
