using System;
using System.Text;

/// <summary>
/// IPTC-style text stored as encoded bytes. Equality and hashing use only the bytes and Format,
/// never the encoding or truncate flag.
/// </summary>
internal sealed class EncodedText2 : CloneableBase2<EncodedText2>
{
    private Encoding _encoding;

    private readonly IptcDataSet _stringType;

    private bool _truncate;

    private byte[] _stringValues = Array.Empty<byte>();
    
    internal EncodedText2(EncodedText2 stringObject)
    {
        // The copy gets its own byte array and a cloned encoding, so changes to either do not
        // reach the source.
        if (stringObject._stringValues != null)
        {
            _stringValues = new byte[stringObject._stringValues.Length];
            stringObject._stringValues.AsSpan().CopyTo(_stringValues);
        }

        if (stringObject.Encoding() != null)
        {
            SetEncoding((System.Text.Encoding)stringObject.Encoding().Clone());
        }

        _stringType = stringObject.Format();
        SetTruncateToLimit(stringObject.TruncateToLimit());
    }
    
    internal EncodedText2(IptcDataSet type, byte[] bytes, bool truncate)
    {
        // The array is stored as given, so later changes by the caller show through. The encoding
        // defaults to UTF-8.
        Guard2.RequireNotNull(bytes, ResourceStrings.ResolveString(1898425893));

        SetTruncateToLimit(truncate);

        _stringType = type;
        _stringValues = bytes;
        _encoding = System.Text.Encoding.UTF8;
    }

    internal EncodedText2(IptcDataSet type, Encoding encoding, string stringValue, bool truncate)
    {
        // The flag and encoding must be set before SetText, which reads both.
        SetTruncateToLimit(truncate);

        _stringType = type;
        _encoding = encoding;

        SetText(stringValue);
    }

    internal EncodedText2(IptcDataSet type, string stringValue, bool truncate)
    {
        SetTruncateToLimit(truncate);

        _stringType = type;
        _encoding = System.Text.Encoding.UTF8;

        SetText(stringValue);
    }

    public Encoding Encoding()
    {
        return _encoding;
    }

    public void SetEncoding(Encoding value)
    {
        // A null value is ignored and the previous encoding is kept.
        if (value != null)
            _encoding = value;
    }
    
    public IptcDataSet Format()
    {
        return _stringType;
    }

    public bool TruncateToLimit()
    {
        return _truncate;
    }
    
    public void SetTruncateToLimit(bool value)
    {
        _truncate = value;
    }
    
    public string GetText()
    {
        return _encoding.GetString(_stringValues);
    }

    public void SetText(string value)
    {
        // Null or empty stores an empty array without touching the encoding.
        if (string.IsNullOrEmpty(value))
        {
            _stringValues = Array.Empty<byte>();
            return;
        }

        var maximumLength = IptcFieldExtensions.GetMaxLength(Format());

        byte[] bytes;

        // Truncation drops whole characters until the encoded bytes fit the limit, which is
        // measured in bytes. Without the flag, no length check is made.
        if (TruncateToLimit() && _encoding.GetByteCount(value) > maximumLength)
        {
            var truncatedText = value.Substring(0, Math.Min(value.Length, maximumLength));
            
            bytes = _encoding.GetBytes(truncatedText);

            while (truncatedText.Length > 0 &&
                   (bytes.Length > maximumLength || char.IsHighSurrogate(truncatedText[truncatedText.Length - 1])))
            {
                truncatedText = truncatedText.Substring(0, truncatedText.Length - 1);
                bytes = _encoding.GetBytes(truncatedText);
            }

            if (bytes.Length > maximumLength)
            {
                throw new ArgumentException(
                    $"{ResourceStrings.ResolveString(1898406634)}{maximumLength}{ResourceStrings.ResolveString(1898406717)}{Format()}");
            }
        }
        
        else
        {
            bytes = _encoding.GetBytes(value);
        }

        _stringValues = bytes;
    }
    
    public int ByteCount()
    {
        return _stringValues.Length;
    }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="EncodedText2"/> class using the copy constructor.
    /// Creates a new object that is a copy of the current instance.
    /// </summary>
    /// <returns>A new object that is a copy of this instance.</returns>
    public EncodedText2 __nb2332646ceda3a97f383f964()
    {
        return new EncodedText2(this);
    }
    
    /// <summary>
    /// Determines whether the specified <see cref="object"/> is equal to the current <see cref="EncodedText2"/>.
    /// </summary>
    /// <param name="obj">The <see cref="object"/> to compare with the current <see cref="EncodedText2"/>.</param> 
    /// <returns><see langword="true"/> if the specified object is equal to the current object; otherwise, <see langword="false"/>.</returns> 
    public override bool Equals(object? obj)
    {
        if ((object)this == obj)
            return true;

        return IsEqualTo(obj as EncodedText2);
    }

    /// <summary>
    /// Determines whether the specified <see cref="EncodedText2"/> is equal to the current
    /// <see cref="EncodedText2"/>.
    /// </summary>
    /// <param name="other">The <see cref="EncodedText2"/> to compare with the current <see cref="EncodedText2"/>.</param> 
    /// <returns><see langword="true"/> if the specified object is equal to the current object; otherwise, <see langword="false"/>.</returns> 
    public bool IsEqualTo(EncodedText2? other)
    {
        if (other == null)
        {
            return false;
        }

        if ((object)this == (object)other)
        {
            return true;
        }

        if (_stringType != other._stringType)
        {
            return false;
        }
        
        // Byte-by-byte comparison. The same bytes under different encodings still count as equal.
        if (_stringValues.Length != other._stringValues.Length)
        {
            return false;
        }

        for (var i = 0; i < _stringValues.Length; i++)
        {
            if (_stringValues[i] != other._stringValues[i])
                return false;
        }

        return true;
    }
    
    /// <summary>
    /// Returns a hash code for this <see cref="EncodedText2"/>.
    /// </summary>
    /// <returns>A hash code for the <see cref="EncodedText2"/>, suitable for use in hashing algorithms and data structures like a hash table.</returns>
    public override int GetHashCode()
    {
        var hash = new HashCode();
        hash.AddBytes(_stringValues);
        hash.Add(Format());
        return hash.ToHashCode();
    }
    
    /// <summary>
    /// Returns a byte array that represents the current <see cref="EncodedText2"/>.
    /// </summary>
    public byte[] GetBytes()
    {
        // Returns a copy so callers cannot change the stored bytes.
        var a4 = new byte[_stringValues.Length];

        _stringValues.CopyTo(a4, 0);

        return a4;
    }
    
    /// <summary>
    /// Creates and returns a <see cref="string"/> that formats and represents the current <see cref="EncodedText2"/>.
    /// </summary>
    public override string ToString()
    {
        return GetText();
    }

    /// <summary>
    /// Creates and returns a <see cref="string"/> that represents the current <see cref="EncodedText2"/> in the specified encoding.
    /// </summary>
    public string GetTextWith(Encoding encoding)
    {
        // Decodes the stored bytes with another encoding without changing this instance.
        Guard2.RequireNotNull(encoding, ResourceStrings.ResolveString(1898406537));
        
        return encoding.GetString(_stringValues);
    }
}
