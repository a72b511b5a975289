/*
 * Two internal types live here. TextRunExtractor turns the operand of a PDF text-showing operator
 * into PdfTextSpan runs; the operand is either one string or an array of strings and numbers, and
 * each array number becomes a position adjustment on the next string's first span. PdfHeader holds
 * the file header's version, optional custom version text, binary marker and offsets. Its setters
 * refuse changes once a non-negative header offset is recorded, and unset values read as -1 or
 * fall back to defaults.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using GemBox.Pdf.Objects;

internal sealed class TextRunExtractor
{
    private readonly TextDecoder decoder;

    public TextRunExtractor(TextState state)
    {
        decoder = state.GetFont().bmst();
    }

    /// <summary>
    /// A lone string starts with a zero offset. Any operand type other than string or array throws.
    /// </summary>
    public static IEnumerable<PdfTextSpan> EnumerateRuns(GlyphCollection glyphs, PdfBasicObject operand)
    {
        return operand.ObjectType switch
        {
            PdfBasicObjectType.String => EnumerateRuns(glyphs, (PdfString)operand, 0.0),
            PdfBasicObjectType.Array => EnumerateRuns(glyphs, (PdfArray)operand),
            _ => throw new InvalidOperationException(),
        };
    }

    private static IEnumerable<PdfTextSpan> EnumerateRuns(GlyphCollection glyphs, PdfArray array)
    {
        // Numbers are negated and summed until the next string arrives. For example, [(A) 50 30
        // (B)] gives B's first span an offset of -80. The sum is reset after each string, so an
        // adjustment applies only once.
        double num = 0.0;
        using (PdfArray.Enumerator enumerator = array.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                switch (enumerator.Current.ObjectType)
                {
                    case PdfBasicObjectType.Number:
                        num -= ((PdfNumber)enumerator.Current).Value;
                        break;
                    case PdfBasicObjectType.String:
                        {
                            using (IEnumerator<PdfTextSpan> enumerator2 = EnumerateRuns(glyphs, (PdfString)enumerator.Current, num).GetEnumerator())
                            {
                                while (enumerator2.MoveNext())
                                {
                                    PdfTextSpan current = enumerator2.Current;
                                    yield return current;
                                }
                            }
                            num = 0.0;
                            break;
                        }
                    default:
                        throw new InvalidOperationException();
                }
            }
        }
    }

    private static IEnumerable<PdfTextSpan> EnumerateRuns(GlyphCollection glyphs, PdfString text, double offset)
    {
        ByteSegment whole = text.__n004fb3ac266f947c471777a5();
        // The span constructor takes the segment by reference. The next segment starts at
        // segment.jfy, and the loop stops once segment.jfx reaches whole.jfy.
        for (ByteSegment segment = whole; segment.jfx < whole.jfy; segment = new ByteSegment(segment.jfy, whole.jfy, segment.jfz))
        {
            yield return new PdfTextSpan(glyphs, ref segment, text.Form, offset);
            // Only the first span of a string carries the array adjustment.
            offset = 0.0;
        }
    }
}

internal sealed class PdfHeader
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string customVersionText;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string binaryMarker;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int majorVersion = -1;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int minorVersion = -1;

	/// <summary>
	/// A value of -1 means no header offset has been recorded, and EnsureNotLoaded treats that as
	/// still editable.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private long headerOffset = -1L;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private long xrefOffset = -1L;

	internal PdfHeader()
	{
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly string DefaultBinaryMarker = new string(new char[] { '\u00B8', '\u009A', '\u0092', '\u009D' });

	internal GemBox.Pdf.PdfVersion GetVersion()
	{
		return PdfVersionCodec.bdoc(GetMajorVersion(), GetMinorVersion());
	}

	public void SetVersion(GemBox.Pdf.PdfVersion version)
	{
		PdfVersionCodec.bdob(version, out var major, out var minor);
		SetMajorVersion(major);
		SetMinorVersion(minor);
	}

	public int GetMajorVersion()
	{
		return majorVersion;
	}

	/// <summary>
	/// The load check runs first, so after loading even a valid 1 or 2 throws
	/// InvalidOperationException rather than being stored.
	/// </summary>
	public void SetMajorVersion(int value)
	{
		EnsureNotLoaded();
		switch (value)
		{
		case 1:
		case 2:
			majorVersion = value;
			break;
		default:
			throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898132215), value, FormatHelpers.FormatPairValues(1, 2));
		}
	}

	public int GetMinorVersion()
	{
		return minorVersion;
	}

	/// <summary>
	/// The minor version is stored only while the major version is 1 or 2. On a fresh header the
	/// major version is -1, so the value is silently dropped; SetVersion avoids this by setting
	/// major first.
	/// </summary>
	public void SetMinorVersion(int value)
	{
		EnsureNotLoaded();
		switch (GetMajorVersion())
		{
		case 1:
			minorVersion = value;
			break;
		case 2:
			minorVersion = value;
			break;
		}
	}

	/// <summary>
	/// Custom text takes priority. Otherwise the string is formatted only when major is positive
	/// and minor is non-negative, so a fresh header yields an empty string.
	/// </summary>
	public string GetVersionString()
	{
		if (customVersionText != null)
		{
			return customVersionText;
		}
		if (majorVersion > 0 && minorVersion >= 0)
		{
			return string.Format(NumberFormatInfo.InvariantInfo, ResourceStrings.ResolveString(1898132202), majorVersion, minorVersion);
		}
		return string.Empty;
	}

	internal void SetCustomVersionText(string value)
	{
		EnsureNotLoaded();
		customVersionText = value;
	}

	public string GetBinaryMarker()
	{
		return binaryMarker ?? DefaultBinaryMarker;
	}

	/// <summary>
	/// A null or empty value clears the marker back to the default. Any other value needs at least
	/// 4 characters, each in the range 128 to 255.
	/// </summary>
	public void SetBinaryMarker(string value)
	{
		EnsureNotLoaded();
		if (!string.IsNullOrEmpty(value))
		{
			if (value.Length < 4)
			{
				throw new ArgumentException(FormatHelpers.FormatValue(4), ResourceStrings.ResolveString(1898132244));
			}
			for (int i = 0; i < value.Length; i++)
			{
				if (value[i] < '\x0080' || value[i] > 'ÿ')
				{
					throw new ArgumentException(FormatHelpers.FormatTwo(128, 255), ResourceStrings.ResolveString(1898132239));
				}
			}
		}
		binaryMarker = value;
	}

	public long GetHeaderOffset()
	{
		return headerOffset;
	}

	/// <summary>
	/// Recording an offset locks every setter that calls EnsureNotLoaded. An existing custom text
	/// or marker is stored again through its getter.
	/// </summary>
	internal void SetHeaderOffset(long value)
	{
		headerOffset = value;
		if (customVersionText != null)
		{
			customVersionText = GetVersionString();
		}
		if (binaryMarker != null)
		{
			binaryMarker = GetBinaryMarker();
		}
	}

	public void SetXrefOffset(long value)
	{
		xrefOffset = value;
	}

	public override string ToString()
	{
		return ResourceStrings.ResolveString(1898344636) + GetVersionString();
	}

	private void EnsureNotLoaded()
	{
		if (headerOffset >= 0)
		{
			throw new InvalidOperationException(ResourceStrings.ResolveString(1898132226));
		}
	}

	/// <summary>
	/// This applies the same checks as SetBinaryMarker, but null or empty returns false instead of
	/// being accepted.
	/// </summary>
	internal static bool IsValidBinaryMarker(string value)
	{
		if (!string.IsNullOrEmpty(value))
		{
			if (value.Length < 4)
			{
				return false;
			}
			for (int i = 0; i < value.Length; i++)
			{
				if (value[i] < '\x0080' || value[i] > 'ÿ')
				{
					return false;
				}
			}
			return true;
		}
		return false;
	}
}
