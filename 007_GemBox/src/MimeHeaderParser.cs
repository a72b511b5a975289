/*
 * Parses a parenthesized structure, read character by character, into a tree of MIME parts.
 * ParseEntity dispatches on the first non-blank character: a quote begins a single part, read as
 * one flat list of fields, and a '(' begins a multipart whose child entities are parsed
 * recursively before its own fields. ReadList gives one string per element, with null for NIL or
 * empty ones; nested groups come back as raw text and are reparsed for parameters and disposition.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using GemBox.Email;
using GemBox.Email.Mime;

internal static class MimeHeaderParser
{
    /// <summary>
    /// Stops on the first non-whitespace character; reaching the end of input throws when
    /// throwOnEnd is set and otherwise just returns.
    /// </summary>
    private static void SkipWhitespace(DisposableBase reader, bool throwOnEnd)
    {
        while (reader.GetSecondaryCode() >= 0)
        {
            if (!char.IsWhiteSpace((char)reader.GetSecondaryCode()))
                return;

            if (!reader.Advance())
                break;
        }

        if (throwOnEnd)
            MimeTokens.ThrowEndOfStream();
    }

    /// <summary>
    /// Copies the text of a parenthesized group, nested groups included, and returns on its closing
    /// ')' without consuming it, or at end of input. Example: after the opening '(' of "(a (b) c)",
    /// the builder receives "a (b) c" and the reader rests on the last ')'.
    /// </summary>
    private static void ReadParenthesized(DisposableBase reader, StringBuilder builder)
    {
        while (true)
        {
            var current = reader.GetSecondaryCode();

            switch (current)
            {
                case -1:
                    return;

                case '(':
                    builder.Append((char)reader.GetSecondaryCode());
                    reader.Advance();

                    // The recursive call stops on the inner ')'; appending the current character
                    // records it, and the Advance below steps past it.
                    ReadParenthesized(reader, builder);

                    builder.Append((char)reader.GetSecondaryCode());
                    break;

                case ')':
                    return;

                default:
                    builder.Append((char)reader.GetSecondaryCode());
                    break;
            }

            if (!reader.Advance())
                break;
        }
    }

    /// <summary>
    /// Reads one level of the structure, whose '(' the caller has already consumed, up to and
    /// including its ')'. Each element becomes one string: quoted text, a bare token ending at a
    /// space or ')', or a nested group's raw inner text.
    /// </summary>
    private static List<string> ReadList(DisposableBase reader)
    {
        var builder = new StringBuilder();
        var items = new List<string>();

        while (reader.GetSecondaryCode() >= 0)
        {
            switch (reader.GetSecondaryCode())
            {
                case '"':
                    MimeTokens.ReadDelimited(reader, '"', character => character == '"', builder, false, false, true);
                    break;

                case '(':
                    reader.Advance();
                    ReadParenthesized(reader, builder);
                    reader.Advance();
                    break;

                case ')':
                    reader.Advance();
                    return items;

                default:
                    MimeTokens.ReadDelimited(reader, ' ', character => character == ' ' || character == ')', builder, false, false, false);
                    break;
            }

            SkipWhitespace(reader, false);

            if (builder.Length == 0)
                items.Add(null);
            else
            {
                var text = builder.ToString();
                // Example: TEXT nil PLAIN becomes "TEXT", null, "PLAIN".
                items.Add(!text.Equals("NIL", StringComparison.OrdinalIgnoreCase) ? text : null);
                builder.Length = 0;
            }
        }

        return items;
    }

    /// <summary>
    /// Treats the list as alternating names and values: finds the first exact, case-sensitive match
    /// of name and returns the item after it. Example: CHARSET, UTF-8, BOUNDARY, b1 with BOUNDARY
    /// gives b1; a name that is missing, last or followed by NIL gives false.
    /// </summary>
    private static bool TryGetParameter(List<string> items, string name, out string? value)
    {
        var index = items.IndexOf(name);

        value = index >= 0 && (index += 1) < items.Count ? items[index] : null;
        return value is not null;
    }

    private static void ParseContentTypeParameters(string text, MimeEntity entity)
    {
        using var reader = new StringCharReader(text);
        var items = ReadList(reader);

        if (TryGetParameter(items, "BOUNDARY", out var boundary))
            entity.SetBoundary((string?)boundary);

        if (TryGetParameter(items, "CHARSET", out var charset))
            entity.SetContentId(charset!);
    }

    private static void ParseDisposition(string text, MimePart part)
    {
        using var reader = new StringCharReader(text);
        var items = ReadList(reader);

        // The disposition field is itself a list: its first item is the disposition type and its
        // second is a nested group of parameters, reread from its raw text.
        if (items.Count < 1)
            return;

        if (items[0] != null)
            part.SetDisposition(ContentDispositionParser.Parse(items[0]));

        if (items.Count < 2)
            return;

        if (items[1] != null)
        {
            using var parametersReader = new StringCharReader(items[1]!);

            if (TryGetParameter(ReadList(parametersReader), "FILENAME", out var fileName))
                part.SetDescription(fileName!);
        }
    }

    private static void ParseMultipartParameters(string text, ParentNode node)
    {
        using var reader = new StringCharReader(text);

        if (TryGetParameter(ReadList(reader), "VERSION", out var version))
            node.SetLabel(version!);
    }

    /// <summary>
    /// Fields are taken by position: type, subtype, parameters, id, one skipped field, transfer
    /// encoding, size and line count; every later non-null item is read as a disposition. Fewer
    /// than two fields throws end of stream; running out after that returns what was read.
    /// </summary>
    private static MimeEntity ParseSinglePart(DisposableBase reader)
    {
        var entity = new MimeEntity();
        var items = ReadList(reader);

        using var enumerator = items.GetEnumerator();

        if (!enumerator.MoveNext())
            MimeTokens.ThrowEndOfStream();

        var topLevelType = enumerator.Current;

        if (!enumerator.MoveNext())
            MimeTokens.ThrowEndOfStream();

        entity.SetMediaType(new MediaType(topLevelType, enumerator.Current!));

        if (!enumerator.MoveNext())
            return entity;

        if (enumerator.Current is not null)
            ParseContentTypeParameters(enumerator.Current, entity);

        if (!enumerator.MoveNext())
            return entity;

        if (enumerator.Current is not null)
            entity.SetBodyId(enumerator.Current);

        if (!enumerator.MoveNext())
            return entity;

        if (!enumerator.MoveNext())
            return entity;

        if (enumerator.Current is not null)
            entity.SetTransferEncoding(TransferEncoder.ParseTransferEncoding(enumerator.Current));

        if (!enumerator.MoveNext())
            return entity;

        // A non-numeric size throws FormatException, whereas a bad line count below is ignored
        // through TryParse.
        if (enumerator.Current is not null)
            entity.SetSize(int.Parse(enumerator.Current, CultureInfo.InvariantCulture));

        if (!enumerator.MoveNext())
            return entity;

        if (enumerator.Current is not null && int.TryParse(enumerator.Current, NumberStyles.Integer, CultureInfo.InvariantCulture, out var lineCount))
            entity.SetLineCount(lineCount);

        while (enumerator.MoveNext())
        {
            if (enumerator.Current is not null)
                ParseDisposition(enumerator.Current, entity);
        }

        return entity;
    }

    /// <summary>
    /// Child entities come first, each opened by '(' and parsed recursively; the first list item
    /// after them is the multipart subtype, paired with the top-level type of
    /// MediaTypes.MultipartAlternative and followed by optional parameters and disposition.
    /// </summary>
    private static ParentNode ParseMultipart(DisposableBase reader)
    {
        var node = new ParentNode();

        while (reader.GetSecondaryCode() == '(')
        {
            reader.Advance();

            node.GetChildren().Add(ParseEntity(reader));
            // Whitespace between children is skipped, and input that ends here throws.
            SkipWhitespace(reader, true);
        }

        using var enumerator = ReadList(reader).GetEnumerator();

        if (!enumerator.MoveNext())
            MimeTokens.ThrowEndOfStream();

        node.SetMediaType(new MediaType(MediaTypes.MultipartAlternative.TopLevelType, enumerator.Current));

        if (!enumerator.MoveNext())
            return node;

        if (enumerator.Current is not null)
            ParseMultipartParameters(enumerator.Current, node);

        if (!enumerator.MoveNext())
            return node;

        if (enumerator.Current is not null)
            ParseDisposition(enumerator.Current, node);

        return node;
    }

    public static MimePart ParseEntity(DisposableBase reader)
    {
        SkipWhitespace(reader, true);

        switch (reader.GetSecondaryCode())
        {
            case '"':
                return ParseSinglePart(reader);

            case '(':
                return ParseMultipart(reader);

            default:
                throw new FormatException();
        }
    }

    public static MimePart ParseEntityAfterComment(DisposableBase reader)
    {
        // The CommentReader is run to its end before scanning; then the reader skips to the first
        // '(' and throws if input ends first.
        using (var commentReader = new CommentReader(reader, true, "CONTENT-TYPE", false))
            while (commentReader.MoveNext())
            {
            }

        while (reader.GetSecondaryCode() != '(')
        {
            if (!reader.Advance())
                MimeTokens.ThrowEndOfStream();
        }

        reader.Advance();

        return ParseEntity(reader);
    }
}
