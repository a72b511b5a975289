/// <summary>
/// Stores an IPTC dataset value as raw bytes together with the encoding used to read them as text.
/// The bytes are authoritative, and text is decoded from them each time it is requested.
/// Constructors either take bytes unchanged, defaulting to UTF-8, or encode text through SetText.
/// SetText enforces the dataset's maximum length when truncation is enabled. Equality and hashing
/// look only at the bytes and the dataset, so the encoding and the truncate flag never affect them.
/// </summary>
internal sealed class EncodedString : CopyableValue<EncodedString> {
    private System.Text.Encoding encoding;

    private readonly IptcDataset scope;

    private bool truncateOnOverflow;

    private byte[] encodedBytes = System.Array.Empty<byte>();

    internal EncodedString(EncodedString other) {
        if (other.encodedBytes != null) {
            encodedBytes = new byte[other.encodedBytes.Length];
            // The bytes are copied so the new instance never shares a buffer with its source.
            System.MemoryExtensions.AsSpan<byte>(other.encodedBytes).CopyTo(System.MemoryExtensions.AsSpan<byte>(encodedBytes));
        }
        if (other.GetEncoding() != null) {
            SetEncoding((System.Text.Encoding)other.GetEncoding().Clone());
        }
        scope = other.GetScope();
        SetTruncateOnOverflow(other.GetTruncateOnOverflow());
    }

    internal EncodedString(IptcDataset dataset, byte[] data, bool truncate) {
        // The caller's array is stored as-is, with no copy and no length check, so later changes
        // to it show through.
        Guard.NotNull<byte[]>(data, ResourceStrings.GetString(-1865273197));
        SetTruncateOnOverflow(truncate);
        scope = dataset;
        encodedBytes = data;
        encoding = System.Text.Encoding.UTF8;
    }

    internal EncodedString(IptcDataset dataset, System.Text.Encoding textEncoding, string text, bool truncate) {
        SetTruncateOnOverflow(truncate);
        scope = dataset;
        encoding = textEncoding;
        // The scope, the truncate flag and the encoding must already be set, because SetText reads
        // all three.
        SetText(text);
    }

    internal EncodedString(IptcDataset dataset, string text, bool truncate) {
        SetTruncateOnOverflow(truncate);
        scope = dataset;
        encoding = System.Text.Encoding.UTF8;
        SetText(text);
    }

    public System.Text.Encoding GetEncoding() {
        return encoding;
    }

    public void SetEncoding(System.Text.Encoding value) {
        // A null encoding is ignored and the current encoding is kept.
        if (value != null) {
            encoding = value;
        }
    }

    public IptcDataset GetScope() {
        return scope;
    }

    public bool GetTruncateOnOverflow() {
        return truncateOnOverflow;
    }

    public void SetTruncateOnOverflow(bool value) {
        truncateOnOverflow = value;
    }

    public string GetText() {
        return encoding.GetString(encodedBytes);
    }

    public void SetText(string text) {
        // Null and empty text both become an empty byte array and skip the length check.
        if (string.IsNullOrEmpty(text)) {
            encodedBytes = System.Array.Empty<byte>();
            return;       
        }
        int maxLength = IptcDatasetExtensions.GetMaxLength(GetScope());
        byte[] result;
        // Truncation runs only when the text has more characters than maxLength. Shorter text is
        // encoded in full, with no byte check.
        if (GetTruncateOnOverflow() && text.Length > maxLength) {
            string truncated = text.Substring(0, maxLength);
            byte[] bytes = encoding.GetBytes(truncated);
            // Characters are dropped from the end until the bytes fit. A surrogate pair at the end
            // is dropped as a unit. With maxLength 5 and seven two-byte UTF-8 chars, the text is
            // cut to 5 chars (10 bytes), then 4 (8 bytes), 3 (6 bytes) and 2 (4 bytes), which
            // fits.
            while (bytes.Length > maxLength && truncated.Length > 0) {
                int cut = truncated.Length - 1;
                if (cut > 0 && char.IsLowSurrogate(truncated[cut]) && char.IsHighSurrogate(truncated[cut - 1])) {
                    cut--;
                }
                truncated = truncated.Substring(0, cut);
                bytes = encoding.GetBytes(truncated);
            }
            // If the bytes still do not fit after the loop, an ArgumentException naming the limit
            // and the dataset is thrown.
            if (bytes.Length > maxLength) {
                System.Runtime.CompilerServices.DefaultInterpolatedStringHandler defaultInterpolatedStringHandler = new System.Runtime.CompilerServices.DefaultInterpolatedStringHandler(55, 2);
                defaultInterpolatedStringHandler.AppendLiteral(ResourceStrings.GetString(-1865159931));
                defaultInterpolatedStringHandler.AppendFormatted<int>(maxLength);
                defaultInterpolatedStringHandler.AppendLiteral(ResourceStrings.GetString(-1865159830));
                defaultInterpolatedStringHandler.AppendFormatted<IptcDataset>(GetScope());
                throw new System.ArgumentException(defaultInterpolatedStringHandler.ToStringAndClear());
            }
            result = bytes;
        } else {
            result = encoding.GetBytes(text);
        }
        encodedBytes = result;
    }

    public int GetByteCount() {
        return encodedBytes.Length;
    }

    public EncodedString Clone2() {
        return new EncodedString(this);
    }

    public override bool Equals(object obj) {
        if ((object)this == obj) {
            return true;
        }
        EncodedString other = obj as EncodedString;
        return IsEqualTo(other);
    }

    public bool IsEqualTo(EncodedString other) {
        if (other == null) {
            return false;
        }
        if ((object)this == (object)other) {
            return true;
        }
        // Values from different datasets are never equal. Because the encoding is not compared,
        // identical bytes under different encodings count as equal.
        if (GetScope() != other.GetScope()) {
            return false;
        }
        if (encodedBytes.Length != other.encodedBytes.Length) {
            return false;
        }
        for (int i = 0; i < encodedBytes.Length; i++) {
            if (encodedBytes[i] != other.encodedBytes[i]) {
                return false;
            }
        }
        return true;
    }

    public override int GetHashCode() {
        return HashCombiner.Of<byte[], IptcDataset>(encodedBytes, GetScope());
    }

    public byte[] ToBytes() {
        // A copy is returned so callers cannot change the stored bytes.
        byte[] copy = new byte[encodedBytes.Length];
        encodedBytes.CopyTo(copy, 0);
        return copy;
    }

    public override string ToString() {
        return GetText();
    }

    /// <summary>
    /// Decodes with the given encoding and leaves the stored encoding unchanged.
    /// </summary>
    public string Decode(System.Text.Encoding textEncoding) {
        Guard.NotNull<System.Text.Encoding>(textEncoding, ResourceStrings.GetString(-1865157394));
        return textEncoding.GetString(encodedBytes);
    }
}
