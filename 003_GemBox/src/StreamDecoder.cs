/*
 * Decodes one record from aakl into a Formula2: it reads a parameter word, optional bitmap and
 * mask words and a style-entry count, then merges the result into an existing workbook record or
 * adds it as a new segment. When the count is -1, it scans ahead for an end marker, derives the
 * count, and calls SkipBytes(-count) before decoding continues. The constructor's flag chooses
 * merge or add.
 */
using System;

internal sealed class StreamDecoder : TestBase
{
    private bool appendToRecord;
    private bool isEstimated;
    private BitfieldDecoder parameters = new BitfieldDecoder();

    public StreamDecoder(RecordParser2 a, bool b) : base(a) => appendToRecord = b;

    public override void DecodeImageData()
    {
        if (RecordParser2.ckag) Console.WriteLine(StringTable.GetLabel(-535571634));
        // The base decoding runs before ReadParameters, which reads the next short from aakl.
        base.DecodeImageData();

        ReadParameters();

        bool hasColorPalette = parameters.GetBit(StringTable.GetLabel(-535571659)) != 0;
        int penStyle = parameters.GetBit(StringTable.GetLabel(-535571665));
        short[] bitmap = new short[] { 0, 0, 0, 0 };
        short[] maskBitmap = new short[] { 0, 0, 0, 0 };
        // Without a color palette, a penStyle of zero reads four bitmap and mask pairs and any
        // other value reads one pair, taken in the order bitmap then mask.
        if (!hasColorPalette)
        {
            if (penStyle == 0)
            {
                bitmap[0] = aakm(); maskBitmap[0] = aakm();
                bitmap[1] = aakm(); maskBitmap[1] = aakm();
                bitmap[2] = aakm(); maskBitmap[2] = aakm();
                bitmap[3] = aakm(); maskBitmap[3] = aakm();
            }
            else
            {
                bitmap[0] = aakm(); maskBitmap[0] = aakm();
            }
            aakj.awiq(penStyle, null);
            aakj.awis();
        }

        bool useDefaultCap = (parameters.GetBit(StringTable.GetLabel(-535571631)) != 0);
        int numStyleEntries = aakh.aenf();

        // A count of -1 means the count must be found by scanning: shorts are read until the end
        // marker is followed by the second marker (0 then 0 with a palette, 255 then 172 without),
        // and count includes both markers. Example: five data shorts and then the two markers give
        // count 7 and numStyleEntries 5.
        if (numStyleEntries == -1)
        {
            isEstimated = true;

            short endOfRecord;
            short backupZero;
            if (hasColorPalette)
            {
                endOfRecord = 0;
                backupZero = 0;
            }
            else
            {
                endOfRecord = 255;
                backupZero = 172;
            }

            int count = 0;
            while (true)
            {
                short next = aakl.ReadShort();
                count++;

                if (next == endOfRecord)
                {
                    next = aakl.ReadShort();
                    count++;
                    if (next == backupZero)
                        break;
                }
            }

            numStyleEntries = count - 2;
            aakl.SkipBytes(-count);
        }

        Formula2 pen = new Formula2(
            ocu,
            ocv,
            aakj,
            aaki,
            aakk);
        pen.ckqq(0);

        pen.ckqm(
            hasColorPalette,
            penStyle,
            useDefaultCap,
            false,
            null,
            bitmap,
            maskBitmap,
            hasColorPalette == false ? (numStyleEntries - 18) : 0);

        // The target record is looked up by aakh.aenb(). If its aryf is -1 and ocx + ocv exceeds
        // ckqu of its Formula2, ckqz is called with that sum first, and then ckqr merges the new
        // data with ocw, ocx and a color bit.
        if (appendToRecord)
        {
            dvs state = aakl.FindWorkbookRecord(aakh.aenb());
            Formula2 dummyPen = state.arye();
            int color = ocy.GetBit(BitPatternState.azal);

            if (state.aryf() == -1 && ocx + ocv > dummyPen.ckqu())
                dummyPen.ckqz(ocx + ocv, state.aryd().GetBit(bco.zkg));

            dummyPen.ckqr(pen, ocw, ocx, color);
        }
        else
        {
            pen.ckra(aakn().aemw());
            aakl.AddSegment(pen);
        }

        // After an estimated count, four extra bytes are skipped.
        if (isEstimated)
        {
            aakl.SkipBytes(4);
        }
    }

    private void ReadParameters()
    {
        short index = aakl.ReadShort();

        parameters.Decode(index);

        if (RecordParser2.ckag) Console.WriteLine(StringTable.GetLabel(-535571809) + index.ToString());
    }

    public BitfieldDecoder GetParameters() => parameters;
}
