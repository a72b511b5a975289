using System.Collections;
using System.IO;
using System.Text;

/// <summary>
/// Reads byte data written as hexadecimal digits, optionally from a named section.
/// </summary>
internal sealed class HexDumpParser {
    /// <summary>
    /// Gets the bytes written as hexadecimal digits in the specified file ('#' starts a comment up to the end of the line).
    /// </summary>
    /// <param name="path">The path of the file to open for reading.</param>
    /// <exception cref="System.ArgumentException">
    /// <paramref name="path"/> is an empty string (''), contains only white space, or contains one or more invalid characters.
    /// </exception>
    /// <exception cref="System.ArgumentNullException"><paramref name="path"/> is <see langword="null"/>.</exception>
    /// <exception cref="FileNotFoundException">The file cannot be found.</exception>
    /// <exception cref="IOException">An I/O error occurred.</exception>
    public static byte[] ReadBytesFromFile(string path) {
        using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            return ParseHexBytes(stream, -1);
    }

    /// <summary>
    /// Gets the bytes written as hexadecimal digits in the specified section, up to the next section. The stream is closed afterwards.
    /// </summary>
    /// <param name="stream">The stream to read from.</param>
    /// <param name="sectionName">The name of the section to read. Sections are defined by enclosing name between opening and closing square-brackets.</param>
    public static byte[] ReadBytesFromSection(Stream stream, string sectionName) {
        try {
            var builder = new StringBuilder();
            bool appendChars = false;

            // A section header is "[name]". Only characters between the brackets on one line are
            // collected, and a line break discards a partial name.
            for (int i = stream.ReadByte(); i != -1; i = stream.ReadByte()) {
                switch (i) {
                    case '[':
                        appendChars = true;
                        break;
                    case '\n':
                    case '\r':
                        appendChars = false;
                        builder = new StringBuilder();
                        break;
                    case ']':
                        appendChars = false;
                        if (builder.ToString().Equals(sectionName))
                            return ParseHexBytes(stream, '[');
                        builder = new StringBuilder();
                        break;
                    default:
                        if (appendChars) builder.Append((char)i);
                        break;
                }
            }
        }
        finally {
            // The stream is closed on every path, including a successful return. Callers must not
            // reuse the stream afterwards.
            stream.Close();
        }
        throw new IOException(StringTable.GetLabel(-535807264) + sectionName + StringTable.GetLabel(-535807472));
    }

    /// <summary>
    /// Gets the bytes written as hexadecimal digits in the specified section of the specified file, up to the next section.
    /// </summary>
    /// <param name="path">The path of the file to open for reading.</param>
    /// <param name="sectionName">The name of the section to read. Sections are defined by enclosing name between opening and closing square-brackets.</param>
    /// <exception cref="System.ArgumentException">
    /// <paramref name="path"/> is an empty string (''), contains only white space, or contains one or more invalid characters.
    /// </exception>
    /// <exception cref="System.ArgumentNullException"><paramref name="path"/> is <see langword="null"/>.</exception>
    /// <exception cref="FileNotFoundException">The file cannot be found.</exception>
    /// <exception cref="IOException">An I/O error occurred.</exception>
    public static byte[] ReadBytesFromFileSection(string path, string sectionName) {
        using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read)) {
            return ReadBytesFromSection(stream, sectionName);
        }
    }

    /// <summary>
    /// Pairs of hex digits form bytes, high nibble first. For example, "4a 1F" yields 0x4A and
    /// 0x1F. Any other character is ignored, so whitespace and separators are allowed. Reading
    /// stops at end of stream or at lineBreakCharacter, and -1 means end of stream only. A trailing
    /// odd digit is dropped.
    /// </summary>
    public static byte[] ParseHexBytes(Stream stream, int lineBreakCharacter) {
        byte nextByte = 0;
        int readSoFar = 0;

        int currentByte;

        var hexList = new ArrayList();
        bool reading = true;

        while (reading) {
            currentByte = stream.ReadByte();

            if (currentByte == lineBreakCharacter) {
                break;
            }

            // The 'a' base also serves the lowercase case, where currentByte + 10 - 'a' gives 10
            // to 15.
            char hex = 'a';

            switch (currentByte) {
                case '#':
                    SkipRestOfTheLine(stream);
                    continue;

                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                    nextByte <<= 4;
                    nextByte += (byte)(currentByte - '0');
                    readSoFar++;
                    if (readSoFar == 2) {
                        hexList.Add(nextByte);
                        readSoFar = 0;
                        nextByte = 0;
                    }
                    continue;

                case 'A':
                case 'B':
                case 'C':
                case 'D':
                case 'E':
                case 'F':
                    hex = 'A';
                    nextByte <<= 4;
                    nextByte += (byte)(currentByte + 10 - hex);
                    readSoFar++;
                    if (readSoFar == 2) {
                        hexList.Add(nextByte);
                        readSoFar = 0;
                        nextByte = 0;
                    }
                    continue;

                case 'a':
                case 'b':
                case 'c':
                case 'd':
                case 'e':
                case 'f':
                    nextByte <<= 4;
                    nextByte += (byte)(currentByte + 10 - hex);
                    readSoFar++;
                    if (readSoFar == 2) {
                        hexList.Add(nextByte);
                        readSoFar = 0;
                        nextByte = 0;
                    }
                    continue;

                case -1:
                    reading = false;
                    break;
            }
        }

        return (byte[])hexList.ToArray(typeof(byte));
    }

    /// <summary>
    /// The text is encoded as UTF-8 so it can be run through the same byte-stream parser as files.
    /// </summary>
    public static byte[] ReadBytesFromText(string value) {
        using (var memory = new MemoryStream(Encoding.UTF8.GetBytes(value))) {
            return ParseHexBytes(memory, -1);
        }
    }

    private static void SkipRestOfTheLine(Stream stream) {
        for (int i = stream.ReadByte(); i != -1 && i != '\n' && i != '\r'; i = stream.ReadByte()) {
            // empty. we're just skipping chars until we hit the end of the line
        }
    }
}
