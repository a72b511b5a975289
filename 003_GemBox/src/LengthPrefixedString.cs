/// <summary>
/// Reads a string stored as a 4-byte little-endian character count followed by two bytes per
/// character, keeping the raw bytes and decoding them on demand.
/// </summary>
internal sealed class LengthPrefixedString
{
    readonly byte[] _xmlStringBytes;

    public LengthPrefixedString(byte[] bytes, int pos)
    {
        var stringLengthInChars = (int)LittleEndianHelper.ReadInt32(bytes, pos);
        var stringStart = pos + 4;

        // A valid record has a non-negative count that fits the buffer and ends in two zero bytes.
        // On failure the read is tried once more at pos + pos % 4, so 6 becomes 8. If pos is a
        // multiple of 4, or the retry also fails, the constructor throws.
        if (!IsValidString(stringLengthInChars, bytes, stringStart))
        {
            var stringStartModFour = pos % 4;
            var isValid = false;

            if (stringStartModFour != 0)
            {
                pos += stringStartModFour;
                stringLengthInChars = (int)LittleEndianHelper.ReadInt32(bytes, pos);
                stringStart = pos + 4;
                isValid = IsValidString(stringLengthInChars, bytes, stringStart);
            }

            if (isValid == false)
                throw new SectionException($"Read invalid string in header record XmlString.Read at {pos}.");
        }

        if (stringLengthInChars == 0)
        {
            this._xmlStringBytes = new byte[0];
        }
        else
        {
            this._xmlStringBytes = LittleEndianHelper.ReadBytes(bytes, stringStart, stringLengthInChars * 2);
        }
    }

    bool IsValidString(int stringLengthInChars, byte[] bytes, int stringStart)
    {
        if (stringLengthInChars == 0)
            return true;

        if (stringLengthInChars < 0 || stringLengthInChars > (bytes.Length - stringStart) / 2)
            return false;

        var nextStart = stringStart + (stringLengthInChars * 2);
        if (nextStart > bytes.Length)
            return false;

        if (bytes[nextStart - 1] != 0x00 || bytes[nextStart - 2] != 0x00)
            return false;

        return true;
    }

    /// <summary>
    /// Counts the prefix and the string bytes only, not bytes skipped by the retry.
    /// </summary>
    public int GetSerializedSize() => 4 + this._xmlStringBytes.Length;

    public byte[] GetRawBytes() => this._xmlStringBytes;

    /// <summary>
    /// Returns null when there are no bytes. Otherwise it decodes length/2 characters and cuts at
    /// the first '\0', so a count of 3 holding "AB" and a terminator gives "AB".
    /// </summary>
    public string GetName()
    {
        if (this._xmlStringBytes.Length == 0)
            return null;

        var str = ByteConverter.mwk(this._xmlStringBytes, 0, this._xmlStringBytes.Length >> 1);

        var index = str.IndexOf('\0');
        if (index == -1) // No null char.
        {
            return str;
        }
        else // Has null char.
        {
            return str.Substring(0, index);
        }
    }
}
