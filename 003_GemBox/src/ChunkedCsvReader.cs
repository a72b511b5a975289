/*
 * Splits CSV text up front into in-memory chunks of at most 100 logical rows, keyed by chunk
 * number, so rows can be parsed on demand. The constructor drains the reader and leaves the total
 * row count in CachedCount. LoadBlock later re-parses one chunk through the importer, starting at
 * that chunk's first row.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using GemBox.Spreadsheet;

internal sealed class ChunkedCsvReader : CachedCellList
{
    private const int MaxRowBufferSize = 100;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly CsvImporter importer;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly ExcelFile file;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly Dictionary<int, Stream> chunks = new Dictionary<int, Stream>();

    public ChunkedCsvReader(ExcelFile file, TextReader reader, CsvImporter settings, ExcelWorksheet worksheet) : base(worksheet)
    {
        this.file = file;
        this.importer = settings;

        this.SplitIntoChunks(reader);
    }

    internal void SplitIntoChunks(TextReader reader)
    {
        string linesBuffer = string.Empty;
        bool isWithinQuotes = false;
        int currentRow = 0;
        StreamWriter streamWriter = new StreamWriter(new MemoryStream());

        do
        {
            linesBuffer = reader.ReadLine();

            if (linesBuffer != null)
            {
                streamWriter.WriteLine(linesBuffer);

                if (this.importer.GetOptions().AllowNewLineInQuotes)
                {
                    int quotesCount = linesBuffer.Count(character => character == '"');
                    bool isOpening = quotesCount > 0;
                    bool isClosing = (quotesCount & 1) == 0;
                    // Quote parity decides whether the line ends inside a quoted field: outside
                    // quotes an odd count opens one, inside an odd count closes it, and zero or an
                    // even count keeps it open. For example, the lines a,"b then c then d",e count
                    // as one row, counted when the third line is read.
                    isWithinQuotes = isWithinQuotes ? (!isOpening) | isClosing : isOpening && !isClosing;

                    if (isWithinQuotes)
                        continue;
                }

                currentRow++;
            }

            if (currentRow == MaxRowBufferSize || linesBuffer == null)
            {
                streamWriter.Flush();

                // The key is taken before CachedCount grows, and every chunk but the last holds
                // exactly 100 rows. For 250 rows the keys are 0, 1 and 2, holding 100, 100 and 50
                // rows.
                this.chunks.Add(CachedCount / MaxRowBufferSize, streamWriter.BaseStream);
                streamWriter = new StreamWriter(new MemoryStream());

                CachedCount += currentRow;
                currentRow = 0;
            }

        } while (linesBuffer != null);
    }

    protected override void LoadBlock(int chunkIndex)
    {
        if (!this.chunks.TryGetValue(chunkIndex, out var streamReader))
            return;

        // The writer left the position at the end, so the stream is rewound before each parse.
        streamReader.Seek(0, SeekOrigin.Begin);

        // UTF8 matches the default encoding of the StreamWriter that filled the chunk.
        this.importer.ReadRows(this.file, new StreamReader(streamReader, Encoding.UTF8, true), chunkIndex * MaxRowBufferSize);
    }
}
