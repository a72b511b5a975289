/*
 * Assigns each character a one-byte code in one of two lazily created single-byte fonts and caches
 * the result per character. Characters the encoding can express go to the standard font with their
 * encoding code. The rest go to a custom font whose codes come from a ByteCharMap, and a cmap
 * entry is always recorded for them. A resolver built from a parent searches the parent's cache
 * first and shares its encoding, width table and Unicode map setting. Widths and encodings reach
 * the fonts only through FlushPendingRuns, which uses counters to skip work when nothing was
 * added.
 */
using System.Collections.Generic;

internal sealed class CharacterRunResolver : ModuleInfo
{
    private readonly CharacterRunResolver parent;
    private readonly FontEncoding encoding;

    /// <summary>
    /// Cache of resolved characters keyed by the first character of the text passed to ResolveFont,
    /// plus the special characters added by BuildAllRuns.
    /// </summary>
    private readonly Dictionary<char, RunStyleInfo> runs = new Dictionary<char, RunStyleInfo>();

    private readonly Dictionary<char, int> widths;

    private readonly bool writeUnicodeMap;
    private SingleByteFont standardFont;
    private SingleByteFont customFont;

    private CharsetInfo standardCharset;
    private CharsetInfo customCharset;
    private ByteCharMap customCharMap;

    private CmapSubtable standardCmap;
    private CmapSubtable customCmap;

    private ByteWriter writer;

    /// <summary>
    /// Counts of runs and charset entries at the last flush; FlushPendingRuns compares them with
    /// the current counts to decide whether the fonts need updating.
    /// </summary>
    private int flushedRunCount;

    private int flushedStandardCount;

    private int flushedCustomCount;

    public CharacterRunResolver(CharsetEntry entry, Dictionary<char, int> widths) : base(FontDescriptor5.CreateCopy(entry.GetDescriptor()))
    {
        // The standard encoding is swapped for its variant; any other encoding is used as given.
        encoding = entry.GetEncoding() == EncodingTables.GetStandardEncoding() ? EncodingTables.GetVariantEncoding() : entry.GetEncoding();
        this.widths = widths;
        writeUnicodeMap = FontClassifier.NeedsUnicodeMap(Descriptor.GetFontName());
    }

    public CharacterRunResolver(CharacterRunResolver parent) : base(FontDescriptor5.CreateCopy(parent.Descriptor))
    {
        this.parent = parent;
        encoding = parent.encoding;
        widths = parent.widths;
        writeUnicodeMap = parent.writeUnicodeMap;
    }

    private SingleByteFont GetStandardFont()
    {
        if (standardFont == null)
        {
            if (writeUnicodeMap)
            {
                // A cmap for the standard font is made only when a Unicode map is wanted, so
                // standardCmap stays null otherwise, and FlushPendingRuns tests for that.
                standardCmap = new CmapSubtable(null, RangeTemplates.GetDefault(), new Dictionary<ByteSlice, ByteSlice>());

                if (writer == null) writer = new ByteWriter();
            }

            standardFont = new SingleByteFont(this, standardCmap, standardCharset = new CharsetInfo(), Descriptor, null, encoding);
        }
        
        return standardFont;
    }

    private SingleByteFont GetCustomFont()
    {
        if (customFont == null)
        {
            customCharMap = new ByteCharMap();
            customCmap = new CmapSubtable(null, RangeTemplates.GetDefault(), new Dictionary<ByteSlice, ByteSlice>());

            if (writer == null) writer = new ByteWriter();

            customFont = new SingleByteFont(this, customCmap, customCharset = new CharsetInfo(), Descriptor, customCharMap, null);
        }

        return customFont;
    }

    public override bool IsComposite()
    {
        return false;
    }

    public override double ScaleFactor()
    {
        return 1d;
    }

    public override void ResetLayouts()
    {
        if (IsReleased())
        {
            return;
        }

        base.ResetLayouts();

        standardFont?.GetDictionaryObject().Clear();
        customFont?.GetDictionaryObject().Clear();
    }

    private bool TryGetRun(char ch, out RunStyleInfo run)
    {
        // The parent chain is searched before this resolver's own cache, so a character already
        // known to a parent is never added here.
        if (parent != null && parent.TryGetRun(ch, out run))
        {
            return true;
        }

        return runs.TryGetValue(ch, out run);
    }

    /// <summary>
    /// When a character has no width, text is replaced by a one-character slice of the first
    /// replacement candidate that has one. If none does, width is 0 and text is left unchanged.
    /// </summary>
    private bool TryFindFallback(ref ListSlice<char> text, out int width)
    {
        for (var i = 0; i < ReplacementChars.Candidates.Count; i++)
        {
            var candidate = ReplacementChars.Candidates[i];

            if (widths.TryGetValue(candidate, out width))
            {
                text = new ListSlice<char>(ReplacementChars.Candidates, i, 1);
                return true;
            }
        }

        width = 0;
        return false;
    }

    public override FontObject ResolveFont(int index, ListSlice<char> text, bool isSpecial, out byte? level, out byte code, out int width, out bool isMultiByte)
    {
        isMultiByte = false;
        char mapped;
        var first = text[0];

        // A cached hit returns the stored font, code and width without touching either charset.
        if (TryGetRun(first, out var run))
        {
            level = run.GetLevel();
            code = run.GetCode();
            width = run.GetOffset();
            return run.GetFont();
        }

        mapped = first;

        if (!widths.TryGetValue(mapped, out width) && TryFindFallback(ref text, out width))
        {
            mapped = text[0];
        }

        level = null;
        SingleByteFont font;
        // A negative char code means the encoding cannot express the character, which sends it to
        // the custom font.
        var charCode = encoding.GetCharCode(mapped);

        if (charCode >= 0)
        {
            font = GetStandardFont();
            code = (byte)charCode;
            standardCharset.SetWidth(code, width);

            if (writeUnicodeMap)
            {
                standardCmap.AddEntry(code, text, writer);
            }
        }
        else
        {
            font = GetCustomFont();
            code = customCharMap.AddChar(mapped);
            customCharset.SetWidth(code, width);
            customCmap.AddEntry(code, text, writer);
        }
        
        // The cache key is the original first character even when a fallback replaced it, so a
        // later lookup of that character returns the fallback's code and width.
        runs.Add(first, new RunStyleInfo(font, level, code, width, isSpecial, text));

        return font;
    }

    private FontObject GetBuiltFont()
    {
        if (parent != null)
        {
            var font = parent.GetBuiltFont();

            if (font != null)
            {
                return font;
            }
        }

        // This resolver's own standard font is offered only after BuildAllRuns has run; before
        // that the result is null unless a parent supplied one.
        if (AllRunsBuilt == false)
        {
            return null;
        }

        return standardFont;
    }

    public override FontObject BuildAllRuns()
    {
        // If a parent has already built its fonts, that font is returned and this resolver builds
        // nothing.
        if (parent != null)
        {
            var built = parent.GetBuiltFont();

            if (built != null)
            {
                return built;
            }
        }
        if (AllRunsBuilt == false)
        {
            AllRunsBuilt = true;

            var font = GetStandardFont();
            var specials = new ArrayBuffer<char>(encoding.GetSpecialChars());

            for (var i = 0; i < specials.Count; i++)
            {
                var ch = specials[i];

                // Character 65533 and characters already cached are skipped. Every other special
                // character must have an entry in widths, because the dictionary indexer throws
                // when the key is missing.
                if (ch == 65533 || runs.ContainsKey(ch))
                {
                    continue;
                }

                var code = (byte)encoding.GetCharCode(ch);
                var width = widths[ch];
                standardCharset.SetWidth(code, width);

                var slice = new ListSlice<char>(specials, i, 1);

                if (writeUnicodeMap)
                {
                    standardCmap.AddEntry(code, slice, writer);
                }

                runs.Add(ch, new RunStyleInfo(font, null, code, width, false, slice));
            }

            FlushPendingRuns();
        }

        return standardFont;
    }

    public override void FlushPendingRuns()
    {
        if (runs.Count > flushedRunCount)
        {
            // Each font is updated only when its charset has grown since the last flush. The
            // standard font's file is released only when it has a cmap, while the custom font
            // always has one and also receives its encoding from customCharMap.
            if (standardFont != null && standardCharset.GetCount() > flushedStandardCount)
            {
                standardFont.UpdateWidths();

                if (standardCmap != null)
                {
                    standardFont.ReleaseFontFile();
                }

                flushedStandardCount = standardCharset.GetCount();
            }

            if (customFont != null && customCharset.GetCount() > flushedCustomCount)
            {
                customFont.UpdateWidths();
                customFont.UpdateEncoding(customCharMap);
                customFont.ReleaseFontFile();

                flushedCustomCount = customCharset.GetCount();
            }

            flushedRunCount = runs.Count;
        }
    }
}
