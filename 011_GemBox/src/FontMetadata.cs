/*
 * Holds a major and minor version, a label, a tag and a timestamp. A field value of -1 means
 * unset. Once the timestamp is set to zero or more, ThrowIfReadOnly makes the version, label and
 * tag setters throw. FormatVersion prefers the label over the version numbers.
 */
using System;
using System.Diagnostics;
using System.Globalization;

internal sealed class FontMetadata
{
    #region Instance members

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string _contentType;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string _layout;

    /// <summary>
    /// _maxId holds the minor version and _minId holds the major; see GetMinor and GetMajor.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int _maxId = -1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int _minId = -1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private long _refs = -1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private long _checksum = -1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly string DefaultLayout = new string(new[] { (char)184, (char)154, (char)146, (char)157 });

    internal FontMetadata()
    {
    }

    internal ExtentSize GetVersion()
    {
        return VersionConverter.Compose(GetMajor(), GetMinor());
    }

    public void SetVersion(ExtentSize value)
    {
        // The major version is set before the minor because SetMinor depends on it.
        VersionConverter.Decompose(value, out var major, out var minor);
        SetMajor(major);
        SetMinor(minor);
    }

    public int GetMajor()
    {
        return _minId;
    }

    public void SetMajor(int value)
    {
        ThrowIfReadOnly();
        // Only majors 1 and 2 are accepted; any other value throws and leaves the old one in
        // place.
        if (value is 1 or 2)
        {
            _minId = value;
            return;
        }

        throw new ArgumentOutOfRangeException(nameof(value), value, ErrorMessages.ValueInclusive(1, 2));
    }

    public int GetMinor()
    {
        return _maxId;
    }

    public void SetMinor(int value)
    {
        ThrowIfReadOnly();
        // If the major is not 1 or 2, as when it is still unset at -1, the minor value is dropped
        // without an error. SetMajor must come first.
        switch (GetMajor())
        {
            case 1:
                _maxId = value;
                break;
            case 2:
                _maxId = value;
                break;
        }
    }

    public string FormatVersion()
    {
        if (_contentType is not null)
        {
            return _contentType;
        }

        // For major 2 and minor 1 this gives "2.1". The invariant format keeps the output the same
        // in every culture. If either number is unset, the result is an empty string.
        if (_minId > 0 && _maxId >= 0)
        {
            return string.Format(NumberFormatInfo.InvariantInfo, "{0}.{1}", _minId, _maxId);
        }

        return string.Empty;
    }

    internal void SetLabel(string value)
    {
        ThrowIfReadOnly();
        _contentType = value;
    }

    public string GetTag()
    {
        return _layout ?? DefaultLayout;
    }

    public void SetTag(string value)
    {
        ThrowIfReadOnly();
        // A null or empty value is allowed and brings back the default tag. Any other value needs
        // at least 4 characters, each from 128 to 255.
        if (!string.IsNullOrEmpty(value))
        {
            if (value.Length < 4)
            {
                throw new ArgumentException(ErrorMessages.StringMinLength(4), nameof(value));
            }

            for (var i = 0; i < value.Length; i++)
            {
                if (value[i] < 128 || value[i] > 255)
                {
                    throw new ArgumentException(ErrorMessages.StringValueInclusive(128, 255), nameof(value));
                }
            }
        }

        _layout = value;
    }

    public long GetTimestamp()
    {
        return _refs;
    }

    /// <summary>
    /// This setter has no read-only check and can be called again. A value of zero or more locks
    /// the other setters.
    /// </summary>
    internal void SetTimestamp(long value)
    {
        _refs = value;

        if (_contentType is not null)
        {
            _contentType = FormatVersion();
        }

        if (_layout is not null)
        {
            _layout = GetTag();
        }
    }

    /// <summary>
    /// Not guarded by the read-only check.
    /// </summary>
    public void SetChecksum(long value)
    {
        _checksum = value;
    }

    public override string ToString()
    {
        return "Content:" + FormatVersion();
    }

    private void ThrowIfReadOnly()
    {
        // A timestamp of 0 already counts as read-only; only negative values leave the object
        // editable.
        if (_refs >= 0)
        {
            throw new InvalidOperationException(StringLookup.Get(-1326424039));
        }
    }

    /// <summary>
    /// Follows the same rules as SetTag, except that null or empty returns false here while SetTag
    /// accepts it.
    /// </summary>
    internal static bool IsValidTag(string value)
    {
        if (!string.IsNullOrEmpty(value))
        {
            if (value.Length < 4)
            {
                return false;
            }

            for (var i = 0; i < value.Length; i++)
            {
                if (value[i] < 128 || value[i] > 255)
                {
                    return false;
                }
            }

            return true;
        }

        return false;
    }

    #endregion
}
