using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using GemBox.Email;
using GemBox.Email.Mime;
internal sealed class MimeEncodingState
{
    private EncodingLevel encodingLevel;
    private Encoder encoder;
    private CharacterClass charsetKind;
    private int encodedCharCount;
    private int encodedByteCount;
    private int charsetNameLength;
    private int offset;
    private int length;
    private Encoding encoding;
    private readonly char[] charBuffer = new char[2];
    private readonly List<int> quotedPositions = new List<int>();

    private MimeEncodingState() { }

    public MimeEncodingState(Encoding customEncoding)
    {
        // A custom encoding is raised to Custom, which is placed so that ProcessEncodedChar never
        // lowers it back to ASCII, Latin or UTF-8.
        if (customEncoding != null)
        {
            SetEncoding(customEncoding);
            RaiseCharsetKind(CharacterClass.Custom);
            return;
        }
        SetEncoding(Encoding.ASCII);
        RaiseCharsetKind(CharacterClass.Ascii);
    }

    public static readonly Encoding LatinEncoding = Encoding.GetEncoding(StringPool.GetString(-1530346196));
    public static readonly Encoding Utf8Encoding = Encoding.UTF8;

    public int GetOffset() => offset;
    public void SetOffset(int value) => offset = value;
    public int GetLength() => length;
    private void SetLength(int value) => length = value;
    public Encoding GetEncoding() => encoding;
    private void SetEncoding(Encoding value) => encoding = value;
    public List<int> GetQuotedPositions() => quotedPositions;
    public EncodingLevel GetEncodingLevel() => encodingLevel;

    private void RaiseEncodingLevel(EncodingLevel value)
    {
        if (value > encodingLevel)
        {
            encodingLevel = value;
        }
    }

    public CharacterClass GetCharsetKind() => charsetKind;

    /// <summary>
    /// Levels only go up; a higher class swaps the encoding and drops the encoder so it is rebuilt
    /// for the new charset.
    /// </summary>
    private void RaiseCharsetKind(CharacterClass value)
    {
        if (value > charsetKind)
        {
            charsetKind = value;
            switch (value)
            {
                case CharacterClass.Ascii:
                    SetEncoding(Encoding.ASCII);
                    break;
                case CharacterClass.Latin:
                    SetEncoding(LatinEncoding);
                    break;
                default:
                    SetEncoding(Utf8Encoding);
                    break;
            }

            encoder = null;
        }
        // Also runs when the class is unchanged, so the first call after construction or Clone
        // creates the encoder and charset name length.
        if (encoder == null)
        {
            encoder = GetEncoding().GetEncoder();
            charsetNameLength = RandomText.GetBodyName(GetEncoding()).Length;
        }
    }

    public int GetEncodedLength()
    {
        if (GetEncodingLevel() != EncodingLevel.Encoded)
        {
            return GetLength();
        }
        int count;
        if (GetTransferEncoding() == TransferEncodingType.Base64)
        {
            // In base64 every byte is encoded: plain characters count as one byte each and encoded
            // characters are replaced by their byte count. Then round up to 4-character groups, so
            // 7 bytes gives ceil(7/3)*4 = 12.
            count = GetLength() - encodedCharCount + encodedByteCount;
            count = (int)Math.Ceiling(count / 3.0) * 4;
        }
        else
        {
            // In quoted-printable each encoded byte becomes =XX, three characters, while plain
            // characters stay one.
            count = GetLength() - encodedCharCount + encodedByteCount * 3;
        }
        return count;
    }

    public int GetTotalLength() => GetEncodingLevel() switch
    {
        EncodingLevel.Plain => GetLength(),
        EncodingLevel.Quoted => GetLength() + quotedPositions.Count + 2,
        _ => charsetNameLength + 7 + GetEncodedLength()
    };

    public TransferEncodingType GetTransferEncoding()
    {
        if (GetEncodingLevel() != EncodingLevel.Encoded)
        {
            return TransferEncodingType.SevenBit;
        }
        // Base64 is chosen when more than 20% of the characters need encoding; for example 3 of 10
        // gives 0.3 and base64. A zero length would divide by zero, but only a state that has
        // processed at least one encoded character reaches this point.
        return (double)encodedCharCount / GetLength() > 0.2 ? TransferEncodingType.Base64 : TransferEncodingType.QuotedPrintable;
    }

    private int ProcessEncodedChar(string text, int index)
    {
        var c = text[index];
        RaiseEncodingLevel(EncodingLevel.Encoded);
        if (GetCharsetKind() != CharacterClass.Custom)
        {
            if (c < '\u007f')
            {
                RaiseCharsetKind(CharacterClass.Ascii);
            }
            else if (c < '\u0100')
            {
                RaiseCharsetKind(CharacterClass.Latin);
            }
            else
            {
                RaiseCharsetKind(CharacterClass.Default);
            }
        }
        var charCount = 1;
        this.charBuffer[0] = c;
        // A lone high surrogate at the end of the text fails IsSurrogatePair and is counted as one
        // character.
        if (c > '\ud800' && char.IsSurrogatePair(text, index))
        {
            this.charBuffer[1] = text[index + 1];
            charCount = 2;
        }
        // Bytes are counted only when a surrogate pair or a charset above Latin is present. For
        // ASCII or Latin a character is always one byte, so encodedByteCount stays unused there.
        if (charCount > 1 || GetCharsetKind() > CharacterClass.Latin)
        {
            // flush: true keeps encoder state from carrying over between calls, so each character
            // is measured on its own.
            this.encodedByteCount += encoder.GetByteCount(this.charBuffer, 0, charCount, flush: true);
            encodedCharCount += charCount;
        }
        SetLength(GetLength() + charCount);
        return charCount;
    }

    private void ProcessQuotableChar(char c, int index)
    {
        if (!MimeTokens.IsAtom(c))
        {
            RaiseEncodingLevel(EncodingLevel.Quoted);
            if (c == '"' || c == '\\')
            {
                quotedPositions.Add(index);
            }
        }
        var current = GetLength();
        SetLength(current + 1);
    }

    public int ProcessChar(string text, int index, bool quoteSpecials)
    {
        var c = text[index];
        // DEL and everything above it always force encoding, before any space or control check.
        if (c >= '\u007f')
        {
            return ProcessEncodedChar(text, index);
        }
        int current;
        if (MimeTokens.IsSpaceOrTab(c))
        {
            current = GetLength();
            SetLength(current + 1);
        }
        else if (MimeTokens.IsControl(c))
        {
            return ProcessEncodedChar(text, index);
        }
        else if (quoteSpecials)
        {
            ProcessQuotableChar(c, index);
        }
        else
        {
            current = GetLength();
            SetLength(current + 1);
        }
        return 1;
    }

    /// <summary>
    /// The clone starts just past this run with a length of zero, keeping the level and charset so
    /// later text is measured against them.
    /// </summary>
    public MimeEncodingState Clone()
    {
        var clone = new MimeEncodingState
        {
            offset = GetOffset() + GetLength(), encodingLevel = this.encodingLevel
        };
        clone.SetEncoding(GetEncoding());
        clone.RaiseCharsetKind(GetCharsetKind());
        return clone;
    }

    public void Append(MimeEncodingState other)
    {
        RaiseEncodingLevel(other.GetEncodingLevel());
        RaiseCharsetKind(other.GetCharsetKind());
        GetQuotedPositions().AddRange(other.GetQuotedPositions());
        // Includes the characters between the two runs, so the combined length spans from this
        // offset to the end of other.
        SetLength(GetLength() + (CalculateGap(this, other) + other.GetEncodedLength()));
        encodedCharCount += other.encodedCharCount;
        encodedByteCount += other.encodedByteCount;
    }

    public void UpdateState(EncodingLevel level, CharacterClass kind)
    {
        RaiseEncodingLevel(level);
        RaiseCharsetKind(kind);
    }

    /// <summary>
    /// Number of characters between the end of first and the start of second; it is negative if
    /// they overlap.
    /// </summary>
    public static int CalculateGap(MimeEncodingState first, MimeEncodingState second) => second.GetOffset() - (first.GetOffset() + first.GetLength());
}
