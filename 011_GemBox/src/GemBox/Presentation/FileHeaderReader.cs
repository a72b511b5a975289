/*
 * Reads a fixed header from a Source as soon as it is constructed. It registers itself with the
 * source through ntu, sets a flag from the two bytes at offset 28, then checks the value at offset
 * 0. Later fields go to the bglu through bgmo methods.
 */
using System;

#pragma warning disable CS0436 // Type conflicts with imported type
#pragma warning disable CS8019 // Suppression is unnecessary.

namespace GemBox.Presentation
{
    internal sealed class FileHeaderReader : HeaderBase
    {
        internal FileHeaderReader(Source source)
        {
            bglg = source;
            bglg.ntu(this);
            ReadHeader();
        }

        void ReadHeader()
        {
            Source source = (Source)bglg;
            byte[] byteOrderMark = new byte[2];
            // Checks the two bytes at offset 28 before any other field is read. Only FE FF selects
            // false; every other pair selects true.
            source.beuf(byteOrderMark, 28);

            if (byteOrderMark[0] == 254 && byteOrderMark[1] == 255)
            {
                source.ntt(false);
            }
            else
            {
                source.ntt(true);
            }

            ulong signature = source.beui(0);

            // Any other value at offset 0 aborts construction with a cqa exception whose message
            // includes the value read.
            if (signature != 16220472316735377360)
            {
                throw new cqa(string.Format(StringLookup.ogo(-1326168148), signature));
            }

            // Reads start at offsets 30, 40 and 56, and the calls without an offset follow them.
            // The order of these lines therefore decides which value each method receives.
            bglu(source.beug(30));
            bglx(source.beug());
            bgma(source.beuh(40));
            bgmc(source.beuh());
            bgme(source.beuh());
            bgmg(source.beuh(56));
            bgmi(source.beuh());
            bgmk(source.beuh());
            bgmm(source.beuh());
            bgmo(source.beuh());
        }
    }
}
