/*
 * Holds one record made of a revision block and a set of MIME-style header fields, and converts
 * the headers between a typed form and text. WriteTo writes the revision first, then encodes the
 * header text with the writer's encoding, compresses it and writes it. ReadFrom reverses this: it
 * reads the revision, decompresses from the reader's base stream and parses the resulting text.
 * MimeHeaders keeps eight known fields, an ordered list of unknown name/value pairs and a trailer
 * of lines that follow the header lines. Its ToString emits the known fields in a fixed order,
 * then the extra pairs, then the trailer, and Parse reads that layout back.
 */
using System;

internal sealed class MimeEntity : CloneableBase<MimeEntity>
{
    private DataBlock revision;

    /// <summary>
    /// Stays null until SetHeaders, SetHeaderText or CreateDefault assigns it, and GetHeaderText,
    /// WriteTo and Clone all dereference it.
    /// </summary>
    private MimeEntity.MimeHeaders headers;

    public MimeEntity()
        : this(0u)
    {
    }

    public MimeEntity(uint id)
    {
        SetRevision(new DataBlock(id));
    }

    public DataBlock GetRevision()
    {
        return revision;
    }

    public void SetRevision(DataBlock value)
    {
        revision = value;
    }

    public string GetHeaderText()
    {
        return GetHeaders().ToString();
    }

    public void SetHeaderText(string value)
    {
        SetHeaders(MimeEntity.MimeHeaders.Parse(value));
    }

    public MimeEntity.MimeHeaders GetHeaders()
    {
        return headers;
    }

    public void SetHeaders(MimeEntity.MimeHeaders value)
    {
        headers = value;
    }

    public static MimeEntity CreateDefault()
    {
        MimeEntity mimeEntity = new MimeEntity(0u);
        // Replaces the id-based revision made by the constructor with an empty block.
        mimeEntity.SetRevision(DataBlock.CreateEmpty());
        mimeEntity.SetHeaders(MimeEntity.MimeHeaders.CreateDefault());
        return mimeEntity;
    }

    public override MimeEntity Clone()
    {
        MimeEntity mimeEntity = new MimeEntity();
        // The clone gets a copy of the original's revision.
        mimeEntity.SetRevision(GetRevision().Clone());
        mimeEntity.SetHeaders(GetHeaders().Clone());
        return mimeEntity;
    }

    public override void ReadFrom(ExtendedBinaryReader reader)
    {
        GetRevision().ReadFrom(reader);
        using (System.IO.MemoryStream memoryStream = StreamUtil.Decompress(reader.BaseStream))
        {
            // The decompressed bytes are read as one fixed-length string covering the whole
            // buffer, using the outer reader's encoding.
            SetHeaderText(new ExtendedBinaryReader(memoryStream, reader.GetEncoding()).ReadFixedString((uint)memoryStream.Length, null, 1));
        }
    }

    public override void WriteTo(RecordWriter writer)
    {
        GetRevision().WriteTo(writer);
        using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(writer.GetEncoding().GetBytes(GetHeaderText())))
        {
            using (System.IO.MemoryStream memoryStream2 = StreamUtil.Compress(memoryStream))
            {
                // GetBuffer returns the whole backing array, which can be longer than the data, so
                // the write is bounded by Position and Length; bytes before Position are skipped.
                writer.Write(memoryStream2.GetBuffer(), (int)memoryStream2.Position, (int)(memoryStream2.Length - memoryStream2.Position));
            }
        }
    }

    public sealed class MimeHeaders
    {
        private static readonly string[] Separators = new string[]
        {
            StringTable.GetString(-1060794026),
            StringTable.GetString(-1060886464)
        };

        private string mimeType;

        private string fileName;

        private bool quoted;

        private bool base64;

        private bool readable;

        private bool compressed;

        private bool signed;

        private bool visible;

        /// <summary>
        /// Null means there is no trailer, and ToString then writes nothing after the last header
        /// field.
        /// </summary>
        private string trailer;

        /// <summary>
        /// Unrecognised header fields in the order they were parsed; CreateDefault leaves this as
        /// the empty list from the initializer.
        /// </summary>
        private System.Collections.Generic.IList<System.Collections.Generic.KeyValuePair<string, string>> extraParams = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>();

        private MimeHeaders()
        {
        }

        public string GetMimeType()
        {
            return mimeType;
        }

        public void SetMimeType(string value)
        {
            mimeType = value;
        }

        public string GetFileName()
        {
            return fileName;
        }

        public void SetFileName(string value)
        {
            fileName = value;
        }

        public bool IsQuoted()
        {
            return quoted;
        }

        public void SetQuoted(bool value)
        {
            quoted = value;
        }

        public bool IsBase64()
        {
            return base64;
        }

        public void SetBase64(bool value)
        {
            base64 = value;
        }

        public bool IsReadable()
        {
            return readable;
        }

        public void SetReadable(bool value)
        {
            readable = value;
        }

        public bool IsCompressed()
        {
            return compressed;
        }

        public void SetCompressed(bool value)
        {
            compressed = value;
        }

        public bool IsSigned()
        {
            return signed;
        }

        public void SetSigned(bool value)
        {
            signed = value;
        }

        public bool IsVisible()
        {
            return visible;
        }

        public void SetVisible(bool value)
        {
            visible = value;
        }

        public System.Collections.Generic.IList<System.Collections.Generic.KeyValuePair<string, string>> ExtraParams
        {
            get
            {
                return extraParams;
            }
            set
            {
                extraParams = value;
            }
        }

        public string Trailer
        {
            get
            {
                return trailer;
            }
            set
            {
                trailer = value;
            }
        }

        public static MimeEntity.MimeHeaders CreateDefault()
        {
            MimeEntity.MimeHeaders mimeHeaders = new MimeEntity.MimeHeaders();
            mimeHeaders.SetMimeType(string.Empty);
            mimeHeaders.SetFileName(StringTable.GetString(-1061034255));
            mimeHeaders.SetQuoted(false);
            mimeHeaders.SetBase64(false);
            mimeHeaders.SetReadable(true);
            mimeHeaders.SetCompressed(true);
            mimeHeaders.SetSigned(false);
            mimeHeaders.SetVisible(true);
            mimeHeaders.Trailer = null;
            return mimeHeaders;
        }

        public MimeEntity.MimeHeaders Clone()
        {
            MimeEntity.MimeHeaders mimeHeaders = new MimeEntity.MimeHeaders();
            mimeHeaders.SetMimeType(GetMimeType());
            mimeHeaders.SetFileName(GetFileName());
            mimeHeaders.SetQuoted(IsQuoted());
            mimeHeaders.SetBase64(IsBase64());
            mimeHeaders.SetReadable(IsReadable());
            mimeHeaders.SetCompressed(IsCompressed());
            mimeHeaders.SetSigned(IsSigned());
            mimeHeaders.SetVisible(IsVisible());
            mimeHeaders.Trailer = Trailer;
            // ToList gives the clone its own list, so adding pairs to one object's ExtraParams
            // does not change the other's.
            mimeHeaders.ExtraParams = System.Linq.Enumerable.ToList(this.ExtraParams);
            return mimeHeaders;
        }

        public static MimeEntity.MimeHeaders Parse(string text)
        {
            MimeEntity.MimeHeaders mimeHeaders = new MimeEntity.MimeHeaders();
            int i;
            // Empty entries are kept, so line positions stay aligned with the text and the trailer
            // range below counts the final element.
            string[] lines = text.Split(Delimiters.TokenSetE, System.StringSplitOptions.None);
            // Header parsing stops at the first line without the prefix; i then marks where the
            // trailer begins, and later lines are not checked for headers again.
            for (i = 0; i < lines.Length && lines[i].StartsWith(StringTable.GetString(-1061034106), System.StringComparison.Ordinal); i++)
            {
                MimeEntity.MimeHeaders.HeaderField field;
                // The split limit of two divides name from value at the first occurrence of either
                // separator, so any later separator stays inside the value; a line with no
                // separator throws InvalidDataException.
                field.Parts = lines[i].Substring(10).Split(MimeEntity.MimeHeaders.Separators, 2, System.StringSplitOptions.None);
                if (field.Parts.Length != 2)
                {
                    throw new System.IO.InvalidDataException();
                }
                string name = field.Parts[0];
                if (name == StringTable.GetString(-1061034457))
                {
                    mimeHeaders.SetMimeType(MimeEntity.MimeHeaders.ReadQuotedValue(ref field));
                }
                else if (name == StringTable.GetString(-1061034443))
                {
                    mimeHeaders.SetFileName(MimeEntity.MimeHeaders.ReadQuotedValue(ref field));
                }
                else if (name == StringTable.GetString(-1061034485))
                {
                    mimeHeaders.SetQuoted(MimeEntity.MimeHeaders.ReadBoolValue(ref field));
                }
                else if (name == StringTable.GetString(-1061034379))
                {
                    mimeHeaders.SetBase64(MimeEntity.MimeHeaders.ReadBoolValue(ref field));
                }
                else if (name == StringTable.GetString(-1061034432))
                {
                    mimeHeaders.SetReadable(MimeEntity.MimeHeaders.ReadBoolValue(ref field));
                }
                else if (name == StringTable.GetString(-1061034065))
                {
                    mimeHeaders.SetCompressed(MimeEntity.MimeHeaders.ReadBoolValue(ref field));
                }
                else if (name == StringTable.GetString(-1061034388))
                {
                    mimeHeaders.SetSigned(MimeEntity.MimeHeaders.ReadBoolValue(ref field));
                }
                else if (name == StringTable.GetString(-1061034056))
                {
                    mimeHeaders.SetVisible(MimeEntity.MimeHeaders.ReadBoolValue(ref field));
                }
                else
                {
                    // Unknown names keep their raw value, unparsed and in order, and ToString
                    // writes them back after the known fields.
                    mimeHeaders.ExtraParams.Add(new System.Collections.Generic.KeyValuePair<string, string>(field.Parts[0], field.Parts[1]));
                }
            }
            if (i < lines.Length - 1)
            {
                mimeHeaders.Trailer = string.Join(StringTable.GetString(-1060882619), lines, i, lines.Length - i - 1);
            }
            return mimeHeaders;
        }

        public override string ToString()
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(StringTable.GetString(-1061034090));
            // Each field ends with the same terminator string that Parse uses to join trailer
            // lines.
            stringBuilder.Append(GetMimeType()).Append('"').Append(StringTable.GetString(-1060882619));
            stringBuilder.Append(StringTable.GetString(-1061033990)).Append(GetFileName()).Append('"').Append(StringTable.GetString(-1060882619));
            // Append(bool) writes True or False, which ReadBoolValue reads back through
            // bool.Parse.
            stringBuilder.Append(StringTable.GetString(-1061034018)).Append(IsQuoted()).Append(StringTable.GetString(-1060882619));
            stringBuilder.Append(StringTable.GetString(-1061034188)).Append(IsBase64()).Append(StringTable.GetString(-1060882619));
            stringBuilder.Append(StringTable.GetString(-1061034220)).Append(IsReadable()).Append(StringTable.GetString(-1060882619));
            stringBuilder.Append(StringTable.GetString(-1061034128)).Append(IsCompressed()).Append(StringTable.GetString(-1060882619));
            stringBuilder.Append(StringTable.GetString(-1061034154)).Append(IsSigned()).Append(StringTable.GetString(-1060882619));
            stringBuilder.Append(StringTable.GetString(-1061029748)).Append(IsVisible()).Append(StringTable.GetString(-1060882619));
            foreach (System.Collections.Generic.KeyValuePair<string, string> current in ExtraParams)
            {
                stringBuilder.Append(StringTable.GetString(-1061029649)).Append(current.Key).Append(StringTable.GetString(-1060794026)).Append(current.Value).Append(StringTable.GetString(-1060882619));
            }
            if (Trailer != null)
            {
                stringBuilder.Append(Trailer).Append(StringTable.GetString(-1060882619));
            }
            return stringBuilder.ToString();
        }

        internal static string ReadQuotedValue(ref MimeEntity.MimeHeaders.HeaderField field)
        {
            // Drops the first and last characters of the value, so a value of "a.txt" with its
            // surrounding quotes yields a.txt; a value shorter than two characters makes Substring
            // throw ArgumentOutOfRangeException.
            return field.Parts[1].Substring(1, field.Parts[1].Length - 2);
        }

        internal static bool ReadBoolValue(ref MimeEntity.MimeHeaders.HeaderField field)
        {
            // bool.Parse ignores case and surrounding whitespace and throws FormatException for
            // any other text, which aborts the whole Parse.
            return bool.Parse(field.Parts[1]);
        }

        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
        internal struct HeaderField
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string[] Parts;
        }
    }
}
