/*
 * Abstract text measurer with an empty virtual Dispose. Create ignores firstOption and
 * secondOption and always asks TextMeasurer.CreateFallback for the default formatting mode.
 * ScanRun prepares the run to measure: it merges following character runs with matching fonts.
 * When a paginator is given, it also cuts the run at the first grapheme the font's code map lacks,
 * or swaps in a fallback font when the very first grapheme is missing.
 */
using GemBox.Drawing.Text.Formatting;
using System;
using System.Collections.Generic;

internal abstract class TextMeasurer2 : IDisposable
{
    public abstract SizeD Measure(LayoutSettings3 settings, int index, double width, Paginator paginator);
    public static TextMeasurer2 Create(object source, bool enabled, double size, bool firstOption, bool secondOption) => TextMeasurer.CreateFallback(source, enabled, size, TextFormattingMode.Default);
    public virtual void Dispose()
    {
    }
    private protected static TextRun2 ScanRun(LayoutSettings3 settings, int index, bool exact, Paginator paginator)
    {
        TextRun2 run = settings.bjml(index);
        // Runs not counted in characters are returned untouched.
        if (run.azli() != TextUnit.Characters)
        {
            return run;
        }
        int length = run.azlh();
        // The cap is checked before each merge, so the total can pass 100: runs of 60 and 50
        // characters merge to 110. Merging stops at the first non-character run or at a run whose
        // azlj() fails bcpr against the first run's.
        while (length < 100)
        {
            TextRun2 next = settings.bjml(index + length);
            if (next.azli() != TextUnit.Characters || !next.azlj().bcpr(run.azlj(), exact))
            {
                break;
            }
            length += next.azlh();
        }
        if (paginator != null)
        {
            LocalizedNamedItem face = FaceUtilities.btkk(run.azlj().bcov());
            CodeMap codeMap = ((face.IsValid() ? ((DocumentModel2)face.GetInfo()).ResolveBase().apma().acxs(face.Identifier()) : face) as CmapTable).mkc();
            TextCharacters.GraphemeEnumerator enumerator = new TextCharacters.GraphemeEnumerator(settings.bjmh(), index, length);
            while (enumerator.MoveNext())
            {
                int code = enumerator.Current;
                // Graphemes for which IsCurrentPaired is false, and variation selectors, are
                // skipped without a code map lookup.
                if (!enumerator.IsCurrentPaired() || TextCharacters.IsVariationSelector(code))
                {
                    continue;
                }
                // A code with a pending companion is accepted when the map covers the pair;
                // otherwise the single code is looked up.
                if (enumerator.HasPending() && codeMap.__n60d9297cf51cf56c9abbef9f(code, enumerator.GetPendingCode(), out var _))
                {
                    continue;
                }
                if (codeMap.__n60d9297cf51cf56c9abbef9f(code, out var _))
                {
                    continue;
                }
                // Characters before the first uncovered grapheme; for index 10 and a miss at 14,
                // the run is cut to 4 so the missing grapheme starts the next scan.
                int supported = enumerator.GetPosition() - index;
                if (supported != 0)
                {
                    length = supported;
                    break;
                }
                // A zero count means the very first grapheme is uncovered, so a fallback is
                // requested using the first metadata name of the face, or null if there is none.
                KeyValuePair<CultureKey, string> keyValuePair = System.Linq.Enumerable.FirstOrDefault<KeyValuePair<CultureKey, string>>(face.GetInfo().GetMetadata());
                string name = keyValuePair.Value;
                // Only the first piece returned is used. The result covers that piece's length and
                // keeps the run's other font settings while taking the font source from the cache
                // key. If nothing is returned, the run keeps its length.
                foreach (KeyValuePair<string, FontDescriptor2> pair in paginator.npe().cvvh(settings.bjmh().Substring(index, length), name, face.ShouldOffsetY(), face.ShouldScaleWidth()))
                {
                    StringExtensions.cvin(pair, out string text, out FontDescriptor2 font);
                    paginator.npj(font, text[0], out FontCacheKey key);
                    FontDescriptor descriptor = run.azlj();
                    FontDescriptor fallback = new FontDescriptor();
                    fallback.bcpj(key.GetFontSource(), descriptor.bcox(), descriptor.bcoz(), descriptor.bcpb(), descriptor.bcpd(), descriptor.bcpf(), descriptor.bcph());
                    return new TextRun2(run.azlg(), text.Length, TextUnit.Characters, fallback, run.azlk());
                }
                break;
            }
        }
        // A new run is built only when the length changed; otherwise the original object is
        // returned.
        if (length != run.azlh())
        {
            return new TextRun2(run.azlg(), length, TextUnit.Characters, run.azlj(), run.azlk());
        }
        return run;
    }
}
