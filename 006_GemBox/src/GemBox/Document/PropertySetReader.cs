/*
 * Parses a binary property-set stream. A header names up to two sections by format GUID and
 * offset, and each section holds a table of property IDs and offsets plus the values those offsets
 * point to. The constructor reads the header, seeks to each section offset and builds a
 * PropertySection. That section reads the code page entry first, so a name dictionary can be
 * decoded with the right encoding. Values become a NameDictionary for property ID 0 or a
 * PropertyValue otherwise. EnsureAvailable checks counts and lengths read from the stream before
 * they size allocations or reads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
namespace GemBox.Document
{
	using Text;
	using Drawing;

	/// <exclude/>
    sealed class PropertySetReader
    {
        public uint sectionCount;
        public Guid firstFormatId;
        public uint firstSectionOffset;
        public Guid secondFormatId;
        public uint secondSectionOffset;
        public PropertySetReader.PropertySection firstSection;
        public PropertySetReader.PropertySection secondSection;

        public PropertySetReader(TableStream s)
        {
            // Skips two 16-bit fields, a 32-bit field and a 16-byte identifier from the header,
            // and checks none of them.
            IValueReader reader = new BinaryStreamReader(s);
            reader.ReadUInt16();
            reader.ReadUInt16();
            reader.ReadUInt32();
            reader.ReadBytesAt(16);
            sectionCount = reader.ReadUInt32();
            firstFormatId = new Guid(reader.ReadBytesAt(16));
            firstSectionOffset = reader.ReadUInt32();
            // Only a count of exactly 2 reads a second section; any other count, including 0 or 3,
            // reads just the first.
            if (sectionCount == 2)
            {
                secondFormatId = new Guid(reader.ReadBytesAt(16));
                secondSectionOffset = reader.ReadUInt32();
            }
            // Section offsets are absolute stream positions, while offsets inside a section are
            // relative to the section's start.
            reader.GetStream().Position = firstSectionOffset;
            firstSection = new PropertySection(reader);
            if (sectionCount == 2)
            {
                reader.GetStream().Position = secondSectionOffset;
                secondSection = new PropertySection(reader);
            }
        }

        /// <summary>
        /// Throws InvalidDataException when a length is negative, above int.MaxValue, or larger
        /// than the bytes left. Example: 0x20000000 properties need 2^32 bytes, which exceeds
        /// int.MaxValue, so the call throws before any array is allocated.
        /// </summary>
        private static void EnsureAvailable(IValueReader reader, long byteCount)
        {
            var stream = reader.GetStream();
            if (byteCount < 0 || byteCount > int.MaxValue || byteCount > stream.Length - stream.Position)
            {
                throw new InvalidDataException();
            }
        }

        public struct NameEntry
        {
            // https://msdn.microsoft.com/en-us/library/aa381243.aspx
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public readonly uint id;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public readonly string value;

            public NameEntry(uint p_id, string p_value)
            {
                id = p_id;
                value = p_value;
            }

            public override string ToString()
            {
                return string.Format(ResourceStrings.GetString(-1865396600), id, value);
            }
        }

        public struct PropertyOffsetEntry
        {
			// https://msdn.microsoft.com/en-us/library/bb773381.aspx
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public readonly uint propertyId;
			/// <summary>
			/// Counted from the start of the owning section, not the stream; ReadValue adds
			/// sectionOffset.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public readonly uint offset;

			public PropertyOffsetEntry(uint property, uint offset)
			{
				propertyId = property;
				this.offset = offset;
			}

			public override string ToString()
			{
				return string.Format(ResourceStrings.GetString(-1865396515), propertyId, offset);
			}
		}

        /// <summary>
        /// Adding 0x1000 to a base type marks a vector of it and adding 0x2000 marks an array, e.g.
        /// 0x1003 is a vector of VT_I4 (3). PropertyValue decodes only VT_LPSTR and VT_LPWSTR as
        /// text.
        /// </summary>
        public enum VariantType : uint
        {
            VT_EMPTY = 0,
            VT_NULL = 1,
            VT_I2 = 2,
            VT_I4 = 3,
            VT_R4 = 4,
            VT_R8 = 5,
            VT_CY = 6,
            VT_DATE = 7,
            VT_BSTR = 8,
            VT_ERROR = 10,
            VT_BOOL = 11,
            VT_DECIMAL = 14,
            VT_I1 = 16,
            VT_UI1 = 17,
            VT_UI2 = 18,
            VT_UI4 = 19,
            VT_I8 = 20,
            VT_UI8 = 21,
            VT_INT = 22,
            VT_UINT = 23,
            VT_LPSTR = 30,
            VT_LPWSTR = 31,
            VT_FILETIME = 64,
            VT_BLOB = 65,
            VT_STREAM = 66,
            VT_STORAGE = 67,
            VT_STREAMED_Object = 68,
            VT_STORED_Object = 69,
            VT_BLOB_Object = 70,
            VT_CF = 71,
            VT_CLSID = 72,
            VT_VERSIONED_STREAM = 73,
            VT_VECTOR_Of_VT_I2 = 0x1002,
            VT_VECTOR_Of_VT_I4 = 0x1003,
            VT_VECTOR_Of_VT_R4 = 0x1004,
            VT_VECTOR_Of_VT_R8 = 0x1005,
            VT_VECTOR_Of_VT_CY = 0x1006,
            VT_VECTOR_Of_VT_DATE = 0x1007,
            VT_VECTOR_Of_VT_BSTR = 0x1008,
            VT_VECTOR_Of_VT_ERROR = 0x100A,
            VT_VECTOR_Of_VT_BOOL = 0x100B,
            VT_VECTOR_Of_VT_VARIANT = 0x100C,
            VT_VECTOR_Of_VT_I1 = 0x1010,
            VT_VECTOR_Of_VT_UI1 = 0x1011,
            VT_VECTOR_Of_VT_UI2 = 0x1012,
            VT_VECTOR_Of_VT_UI4 = 0x1013,
            VT_VECTOR_Of_VT_I8 = 0x1014,
            VT_VECTOR_Of_VT_UI8 = 0x1015,
            VT_VECTOR_Of_VT_LPSTR = 0x101E,
            VT_VECTOR_Of_VT_LPWSTR = 0x101F,
            VT_VECTOR_Of_VT_FILETIME = 0x1040,
            VT_VECTOR_Of_VT_CF = 0x1047,
            VT_VECTOR_Of_VT_CLSID = 0x1048,
            VT_ARRAY_Of_VT_I2 = 0x2002,
            VT_ARRAY_Of_VT_I4 = 0x2003,
            VT_ARRAY_Of_VT_R4 = 0x2004,
            VT_ARRAY_Of_VT_R8 = 0x2005,
            VT_ARRAY_Of_VT_CY = 0x2006,
            VT_ARRAY_Of_VT_DATE = 0x2007,
            VT_ARRAY_Of_VT_BSTR = 0x2008,
            VT_ARRAY_Of_VT_ERROR = 0x200A,
            VT_ARRAY_Of_VT_BOOL = 0x200B,
            VT_ARRAY_Of_VT_VARIANT = 0x200C,
            VT_ARRAY_Of_VT_DECIMAL = 0x200E,
            VT_ARRAY_Of_VT_I1 = 0x2010,
            VT_ARRAY_Of_VT_UI1 = 0x2011,
            VT_ARRAY_Of_VT_UI2 = 0x2012,
            VT_ARRAY_Of_VT_UI4 = 0x2013,
            VT_ARRAY_Of_VT_INT = 0x2016,
            VT_ARRAY_Of_VT_UINT = 0x2017,
        }

        public sealed class PropertySection : IValueConverter
        {
			// https://msdn.microsoft.com/en-us/library/bb773376.aspx
			private IDictionary<uint, int> indexById;
            public uint sectionSize;
            public uint propertyCount;
            public PropertySetReader.PropertyOffsetEntry[] entries;
            public object[] values;
            internal long sectionOffset;

            internal PropertySection(IValueReader p_reader)
            {
                sectionOffset = p_reader.GetStream().Position;
                sectionSize = p_reader.ReadUInt32();
                propertyCount = p_reader.ReadUInt32();

                var codePageIndex = -1;
                EnsureAvailable(p_reader, (long)propertyCount * 8);
                entries = new PropertySetReader.PropertyOffsetEntry[propertyCount];
                for (var i = 0; i < entries.Length; i++)
                {
                    var arr = new PropertySetReader.PropertyOffsetEntry(p_reader.ReadUInt32(), p_reader.ReadUInt32());
                    entries[i] = arr;

                    // If several entries carry ID 1, the index of the last one is used.
                    if (arr.propertyId == 1)
                    {
                        codePageIndex = i;
                    }
                }
                // The code page is decoded before the value loop because a name dictionary (ID 0)
                // may come earlier in the table and needs GetEncoding. The code page entry is read
                // as a PropertyValue, which never calls GetEncoding, so the encoding cache stays
                // empty until codePage is set. The first two bytes of its data give the code page.
                if (codePageIndex >= 0)
                {
                    codePage = BitConverter.ToInt16(((PropertySetReader.PropertyValue)ReadValue(codePageIndex, p_reader)).data, 0);
                }
                values = new object[propertyCount];
                for (var i = 0; i < values.Length; i++)
                {
                    values[i] = ReadValue(i, p_reader);
                }
            }

            private short codePage;
            private Encoding encoding;
            /// <summary>
            /// The encoding is resolved once and cached. Code page 1200 maps to Encoding.Unicode,
            /// which NameDictionary compares against. Other values are cast to ushort, so a stored
            /// -535 becomes 65001. Any failed lookup falls back to code page 1250.
            /// </summary>
            internal Encoding GetEncoding()
            {
                if (encoding == null)
                {
                    try
                    {
                        encoding = codePage == 1200 ? Encoding.Unicode : Encoding.GetEncoding((ushort)codePage);
                    }
                    catch
                    {
                        encoding = Encoding.GetEncoding(1250);
                    }
                }
                return encoding;
            }

            private object ReadValue(int index, IValueReader reader)
            {
                object res = null;
                var arr = entries[index];
                reader.GetStream().Position = (sectionOffset + arr.offset);
                if (arr.propertyId == 0)
                {
                    res = new PropertySetReader.NameDictionary(reader, GetEncoding());
                }
                else
                {
                    // A value's bytes run up to the next higher entry offset, or to the end of the
                    // section.
                    res = new PropertySetReader.PropertyValue(reader, sectionOffset + GetNextOffset(entries[index].offset));
                }

                return res;
            }

            /// <summary>
            /// Example: offsets 48, 64 and 96 in a section of size 120 give 64 for 48, 96 for 64
            /// and 120 for 96. Equal offsets are skipped, so duplicate offsets share the next
            /// distinct end.
            /// </summary>
            private long GetNextOffset(long offset)
            {
                var next = sectionSize;
                foreach (var item in entries)
                {
                    if ((long)item.offset > offset && (long)item.offset < next)
                    {
                        next = item.offset;
                    }
                }

                return next;
            }

			/// <summary>
			/// The index is built on the first call, and when IDs repeat the later entry wins. An
			/// unknown ID returns null.
			/// </summary>
			public object GetValue(uint p_id)
			{
				if (indexById == null)
				{
					indexById = new Dictionary<uint, int>();
					for (int i = 0; i < entries.Length; i++)
					{
						indexById[entries[i].propertyId] = i;
					}
				}

				if (!indexById.TryGetValue(p_id, out var idx))
				{
					return null;
				}

				return values[idx];
			}

			/// <summary>
			/// For ID 0 the stored value is a NameDictionary, so this cast throws
			/// InvalidCastException.
			/// </summary>
			public PropertySetReader.PropertyValue GetPropertyValue(uint p_id) { return (PropertySetReader.PropertyValue)GetValue(p_id); }

			/// <summary>
			/// Throws InvalidCastException unless p_c implements IWriter of PropertySection; the
			/// writer receives this section.
			/// </summary>
			public void Convert<T>(T p_c)
			{
				((IWriter<PropertySetReader.PropertySection>)p_c).WriteFontTable(this);
			}
        }

        public sealed class NameDictionary
        {
            // https://msdn.microsoft.com/en-us/library/bb773378.aspx
            public uint nameCount;
            public PropertySetReader.NameEntry[] names;

            /// <summary>
            /// Each entry holds an ID and a character count that includes the terminator; a count
            /// of zero is rejected.
            /// </summary>
            public NameDictionary(IValueReader p_reader, Encoding p_encoding)
            {
                nameCount = p_reader.ReadUInt32();
                EnsureAvailable(p_reader, (long)nameCount * 8);
                names = new PropertySetReader.NameEntry[nameCount];
                for (var i = 0; i < names.Length; i++)
                {
                    var id = p_reader.ReadUInt32();
                    var sz = p_reader.ReadUInt32();
                    if (sz == 0)
                    {
                        throw new InvalidDataException();
                    }
                    // Example: sz 5 gives 4 bytes, or 8 bytes when the encoding is
                    // Encoding.Unicode, at two bytes per character.
                    var length = p_encoding == Encoding.Unicode ? ((long)sz - 1) * 2 : ((long)sz - 1);
                    EnsureAvailable(p_reader, length);
                    var bytes = p_reader.ReadBytesAt((int)length);
                    p_reader.ReadByte();
                    if (p_encoding == Encoding.Unicode)
                    {
                        p_reader.ReadByte();
                    }

                    if (p_encoding == Encoding.Unicode)
                    {
                        // Unicode entries are padded to a 4-byte boundary. With sz 3, 4 text bytes
                        // plus 2 terminator bytes make 6, so 2 pad bytes are skipped; sz 4 makes 8
                        // and needs no padding.
                        var n = 4 - (bytes.Length + 2) % 4;
                        if (n != 4)
                        {
                            p_reader.ReadBytesAt(n);
                        }
                    }

                    var str = p_encoding.GetString(bytes);
                    // For resilience; ignore any characters that might come after null terminator.
                    var idx = str.IndexOf('\0');
                    if (idx >= 0)
                    {
                        str = str.Substring(0, idx);
                    }
                    names[i] = new PropertySetReader.NameEntry(id, str);
                }
            }
        }

        public sealed class PropertyValue
        {
			public PropertySetReader.VariantType variantType;
			public byte[] data;

			public PropertyValue(IValueReader reader, long end)
			{
				// The 16-bit type is followed by 16 bits of padding. The remaining bytes up to end
				// become data, whatever the type.
				variantType = (PropertySetReader.VariantType)reader.ReadUInt16();
				reader.ReadUInt16();
				var length = (long)end - reader.GetStream().Position;
				EnsureAvailable(reader, length);
				data = reader.ReadBytesAt((int)length);
			}

			/// <summary>
			/// Returns null for types other than VT_LPSTR and VT_LPWSTR.
			/// </summary>
			public string AsString(Encoding encoding)
			{
				return DecodeString(variantType, data, 0, encoding);
			}
			public DateTime AsDateTime()
			{
				return DecodeFileTime(data, 0);
			}

			private static string DecodeString(PropertySetReader.VariantType type, byte[] data, int offset, Encoding encoding)
			{
				switch (type)
				{
					case PropertySetReader.VariantType.VT_LPSTR: return DecodeAnsiString(data, offset, encoding);
					case PropertySetReader.VariantType.VT_LPWSTR: return DecodeUnicodeString(data, offset);
					default: return null;
				}
			}

			private static string DecodeAnsiString(byte[] data, int offset, Encoding encoding)
			{
				// Skips the 4-byte length prefix without using its value. The text ends at the
				// first zero byte, or for code page 1200 at the first zero byte pair at an even
				// distance from the start.
				int start = offset + 4;
				if (encoding.CodePage == 1200)
				{
					// UTF-16 text ends at a zero character on a 2-byte boundary.
					int end = start;
					while (data[end] != 0 || data[end + 1] != 0)
					{
						end += 2;
					}
					return encoding.GetString(data, start, end - start);
				}
				return encoding.GetString(data, start, Array.IndexOf(data, (byte)0, start) - start);
			}

			private static string DecodeUnicodeString(byte[] data, int offset)
			{
				// The 4-byte prefix counts characters including the terminator, so a prefix of 6
				// reads 10 bytes, or 5 characters.
				return Encoding.Unicode.GetString(data, offset + 4, (System.BitConverter.ToInt32(data, offset) - 1) * 2);
			}

			private static DateTime DecodeFileTime(byte[] data, int offset)
			{
				// The 64-bit value counts 100-nanosecond units, the same unit as DateTime ticks,
				// so it is added as ticks to the UTC base.
				var value = System.BitConverter.ToInt64(data, offset);
				return new DateTime(1601, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc).AddTicks(value);
			}

			public override string ToString()
			{
				return string.Format(ResourceStrings.GetString(-1865396960), variantType, data.Length);
			}
		}
	}
}
