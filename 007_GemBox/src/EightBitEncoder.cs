/*
 * Writes the reader's current and following character codes to a stream as single bytes, batched
 * through a 1024-byte buffer, and rejects zero bytes with FormatException. EncodeCount reports how
 * far the reader's primary code moved.
 */
using System;
using System.Globalization;
using GemBox.Email.Mime;

internal sealed class EightBitEncoder : TransferEncoder
{
    public override TransferEncodingType GetEncodingType()
    {
        return TransferEncodingType.EightBit;
    }
    
    public override void Encode(DisposableBase decoder, System.IO.Stream stream)
    {
        // A negative current code means the reader is exhausted, so nothing is written.
        if (decoder.GetSecondaryCode() < 0)
        {
	        return;
        }

        var i = 0;
        var dataToWrite = new byte[1024];

        do
        {
            // The cast keeps the low 8 bits, so 0x141 is written as 0x41, and 0x100 becomes 0 and
            // fails the zero check.
            dataToWrite[i] = (byte)decoder.GetSecondaryCode();
            
            if (dataToWrite[i] == 0)
            {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, StringPool.GetString(-1530346227),
                    dataToWrite[i]));
            }
            
            if (++i == dataToWrite.Length)
            {
                stream.Write(dataToWrite, 0, i);
                i = 0;
            }
        }
        while (decoder.Advance());

        if (i > 0)
        {
            stream.Write(dataToWrite, 0, i);
        }
    }

    public override int EncodeCount(DisposableBase decoder, System.IO.Stream stream)
    {
        var positionBeforeDecodeAttempt = decoder.GetPrimaryCode();

        Encode(decoder, stream);

        return decoder.GetPrimaryCode() - positionBeforeDecodeAttempt;
    }
}
