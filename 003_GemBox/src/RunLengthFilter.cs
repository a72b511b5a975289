/*
 * Implements the PDF run-length filter as a stream wrapper. Reading decodes lazily, writing
 * buffers and encodes, and any other access mode gets null. Each run starts with a length byte L:
 * 0 to 127 copies the next L+1 bytes, 129 to 255 repeats the next byte 257 - L times, and 128
 * marks the end of the data. The encoder always appends that marker.
 */
using System.IO;

/// <summary>
/// Defines Run-length encoding, RLE filter (according to PDF specification).
/// </summary>
// https://www.adobe.com/content/dam/acom/en/devnet/acrobat/pdfs/pdf_reference_1-7.pdf#G11.1070416
internal sealed class RunLengthFilter : StreamFilter
{
  internal RunLengthFilter(FilterSettings2 dictionary, int weight) : base(dictionary, weight)
  {
  }

  public override FilterKind FilterType
  {
    get { return FilterKind.RunLengthDecode; }
  }

  internal override Stream Apply(FileAccessMode accessMode, Stream baseStream, ExpressionBase version)
  {
    switch (accessMode)
    {
      case FileAccessMode.Read:
        return new StreamFilter.LazyDecodeStream(baseStream, new RunLengthDecoder());

      case FileAccessMode.Write:
        return new StreamFilter.BufferedWriteStream(baseStream, new RunLengthEncoder());

      default:
        return null;
    }
  }

  internal override bool SupportsDirection(FileAccessMode accessMode)
  {
    return true;
  }

  /// <summary>
  /// Decoder.
  /// </summary>
  private sealed class RunLengthDecoder : StreamFilter.IStreamDecoder
  {
    private int count;
    private readonly byte[] buffer = new byte[129];
    internal static readonly byte[] endMarker = new byte[] { 128 };

    public void Decode(Stream sourceStream, Stream destinationStream)
    {
      count = 0;

      int n = 0;
      int value = 0;
      // If the source ends partway through a run, the partly buffered run is never written.
      while ((value = sourceStream.ReadByte()) != -1)
      {
        byte byteValue = (byte)value;

        if (n == endMarker.Length)
          break;

        // A 128 where a run would start ends decoding at once, even if more bytes follow.
        if (byteValue == endMarker[n] && count == 0)
        {
          n++;
          return;
        }

        // There are 128 different sequences, and one restart marker - 129 possible combinations.
        buffer[count++] = byteValue;

        if (count == GetRunLength())
        {
          WriteRun(destinationStream);
          count = 0;
        }
      }
    }

    private int GetRunLength()
    {
      // This is called after a byte is stored, so count is at least 1 and buffer[0] is the header.
      // A literal header n completes at n + 2 bytes; for example, 2 followed by three data bytes
      // is 4. A repeat header completes at 2 bytes.
      if (count == 0)
        return 129;

      byte n = buffer[0];

      if (n < 128)
        return n + 1 + 1;
      if (n > 128)
        return 2;
      return 129;
    }

    private void WriteRun(Stream destinationStream)
    {
      byte n = buffer[0];
      int length = 0;

      if (n < 128)
      {
        length = n + 1;
        destinationStream.Write(buffer, 1, length);
      }
      else if (n > 128)
      {
        // Example: header 254 repeats the following byte 257 - 254 = 3 times.
        length = 257 - n;
        byte b = buffer[1];
        for (int i = 0; i < length; i++)
        {
          destinationStream.WriteByte(b);
        }
      }
    }
  }

  /// <summary>
  /// Encoder.
  /// </summary>
  private sealed class RunLengthEncoder : StreamFilter.IStreamEncoder
  {
    private int count;
    private readonly byte[] buffer = new byte[128];

    public void Encode(Stream sourceStream, Stream destinationStream)
    {
      count = 0;

      int value = 0;
      while ((value = sourceStream.ReadByte()) != -1)
      {
        byte byteValue = (byte)value;

        // With fewer than two bytes buffered, the run type is not yet known, so the byte is always
        // added.
        if (count > 1)
        {
          byte n = buffer[count - 1];
          // Value longer than 128 OR 
          //   2 equal values following by different, 
          //   different values following by equal.
          if (count == 128 || (this.IsRepeating() && n != byteValue || !this.IsRepeating() && n == byteValue))
          {
            this.WriteRun(destinationStream);
            count = 0;
          }
        }

        buffer[count++] = byteValue;
      }

      if (count > 0)
      {
        this.WriteRun(destinationStream);
        count = 0;
      }

      destinationStream.Write(RunLengthFilter.RunLengthDecoder.endMarker, 0, RunLengthFilter.RunLengthDecoder.endMarker.Length);
    }

    private void WriteRun(Stream destinationStream)
    {
      if (this.IsRepeating())
      {
        // Example: four equal bytes give header 257 - 4 = 253 followed by the byte once. A full
        // 128-byte repeat gives 129, which the decoder turns back into 257 - 129 = 128.
        destinationStream.WriteByte((byte)(257 - count));
        destinationStream.WriteByte(buffer[count - 1]);
      }
      else
      {
        // A literal of count bytes is written as count - 1 followed by the bytes, so a single byte
        // gets header 0.
        destinationStream.WriteByte((byte)(count - 1));
        destinationStream.Write(buffer, 0, count);
      }
    }

    // Repeating value(s).
    private bool IsRepeating()
    {
      if (count < 2)
        return false;

      return buffer[count - 1] == buffer[count - 2];
    }
  }
}
