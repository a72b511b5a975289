/*
 * Inserts soft hyphens into a paragraph's run text. InsertSoftHyphens resets its buffers and walks
 * linked nodes, passing itself to each node until one returns false; TryAppendRun and AppendObject
 * take text into a shared buffer. With a writer factory, text matching the ignored pattern is
 * removed, a writer for the single paragraph culture supplies break positions, and those are
 * mapped back and turned into soft-hyphen runs. The result reports whether any hyphen character is
 * in the collected text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Diagnostics.Tracing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text;

internal sealed class SoftHyphenator
{
    private static readonly Regex IgnoredPattern = RegexFactory.rad(ResourceStrings.GetString(-1865412631), RegexOptions.None);
    private static readonly char[] HyphenChars = ['-', '\u00AD'];
    private static readonly char[] BreakChars = ['-', '\u00AD', '‑'];
    /// <summary>
    /// Writers are cached per culture in the writers dictionary, so the factory runs once per
    /// culture.
    /// </summary>
    private readonly Func<System.Globalization.CultureInfo, IStringListWriter> writerFactory;
    private readonly Dictionary<System.Globalization.CultureInfo, IStringListWriter> writers;
    private readonly StringBuilder text;
    /// <summary>
    /// Each entry pairs a run's start offset in the text with the run, in append order, so the keys
    /// rise.
    /// </summary>
    private readonly List<KeyValuePair<int, TextRun>> runs;
    private readonly List<int> breakIndices;
    private readonly List<int> removedIndices;
    private readonly double minimumWidth;
    private readonly double maximumWidth;
    private readonly bool skipUpperCaseText;
    /// <summary>
    /// Set only during the node walk and cleared right after it.
    /// </summary>
    private dje_zB4A9B6LURLETA87FHDZRE_ejd context;
    private System.Globalization.CultureInfo culture;

    /// <summary>
    /// The writer cache and index lists exist only when a factory is given. Without one, IsEnabled
    /// is false and those fields stay null.
    /// </summary>
    public SoftHyphenator(Func<System.Globalization.CultureInfo, IStringListWriter> writerFactory, int minimumWidth, double maximumWidth, bool skipUpperCaseText)
    {
        this.writerFactory = writerFactory;
        if (this.writerFactory != null)
        {
            writers = [];
            breakIndices = [];
            removedIndices = [];
        }

        text = new StringBuilder();
        runs = [];
        this.minimumWidth = minimumWidth;
        this.maximumWidth = maximumWidth;
        this.skipUpperCaseText = skipUpperCaseText;
    }

    /// <summary>
    /// This form never hyphenates; it only collects text and reports existing hyphens. The maximum
    /// width is fixed at 18 and the minimum is 0.
    /// </summary>
    public SoftHyphenator()
    {
        text = new StringBuilder();
        runs = [];
        maximumWidth = 18;
    }

    public double GetMinimumWidth() => minimumWidth;

    public double GetMaximumWidth() => maximumWidth;

    private bool IsEnabled() => writerFactory != null;

    public bool InsertSoftHyphens(BoundaryLink node, dje_zB4A9B6LURLETA87FHDZRE_ejd context, bool skipHyphenation)
    {
        this.context = context;
        this.text.Length = 0;
        this.runs.Clear();
        this.culture = null;
        while (node != null && node.__n1fe1ea4e595a09e3d3822c10(this))
        {
            node = node.aurn();
        }

        this.context = null;
        if (this.IsEnabled() && !skipHyphenation)

        {
            this.removedIndices.Clear();
            var plainText = text.ToString();
            // Each removed match's start index is recorded, so break positions found in the
            // reduced text can be shifted back.
            plainText = IgnoredPattern.Replace(plainText, this.RecordRemoval);
            // A null culture, from mixed cultures or none, gives no writer and no hyphenation.
            var writer = this.GetWriter(this.culture);
            if (writer != null)

            {
                // With skipUpperCaseText set, text with no lowercase letter is left alone.
                if (!this.skipUpperCaseText || plainText.Any(char.IsLower))

                {
                    if (this.runs.Count > 0)

                    {
                        this.breakIndices.Clear();
                        writer.SetIndices(plainText, this.breakIndices);
                        AdjustIndices(this.breakIndices, this.removedIndices);
                        var runIndex = this.runs.Count - 1;
                        var entry = this.runs[runIndex];
                        // Breaks are handled from last to first, so inserting a character never
                        // moves a position still to be processed. The run cursor also only moves
                        // backward.
                        for (var i = this.breakIndices.Count - 1; i >= 0; i--)
                        {
                            var position = this.breakIndices[i];
                            if (!this.IsNearHyphen(position))
                            {
                                this.text.Insert(position, '\u00AD');
                                // Steps back to the last run that starts at or before the break.
                                while (position < entry.Key && runIndex > 0)
                                {
                                    runIndex--;
                                    entry = this.runs[runIndex];
                                }

                                var offset = position - entry.Key;
                                var run = entry.Value;
                                // Positions outside the run's own text, such as inside appended
                                // field text, get the character in the buffer but no run split.
                                if (offset >= 0 && offset < run.aubz().Length)
                                {
                                    SplitRun(run, offset);
                                }
                            }
                        }
                    }
                }
            }
        }

        return this.text.ToString().IndexOfAny(HyphenChars) >= 0;
    }

    /// <summary>
    /// Every index first gains one. Then, for each removal position, every index at or beyond it
    /// gains one more. For example, breaks [3,7] with removal [5] become [4,8] and then [4,9].
    /// </summary>
    private static void AdjustIndices(List<int> indices, List<int> removed)
    {
        for (int i = 0; i < indices.Count; i++)
        {
            indices[i]++;
        }

        int start = 0;
        for (int j = 0; j < removed.Count; j++)
        {
            ShiftIndices(indices, removed[j], ref start);
        }
    }

    /// <summary>
    /// The start argument moves to the last index found below removedAt, so later passes rescan
    /// from there.
    /// </summary>
    private static void ShiftIndices(List<int> indices, int removedAt, ref int start)
    {
        for (int i = start; i < indices.Count; i++)
        {
            int index = indices[i];
            if (index >= removedAt)
            {
                indices[i] = index + 1;
            }
            else
            {
                start = i;
            }
        }
    }

    private IStringListWriter GetWriter(System.Globalization.CultureInfo cultureInfo)
    {
        if (cultureInfo == null)
        {
            return null;
        }

        // The writer is created on first use for a culture and reused afterwards.
        if (!this.writers.TryGetValue(cultureInfo, out var writer))
        {
            this.writers.Add(cultureInfo, writer = this.writerFactory(cultureInfo));
        }

        return writer;
    }

    private bool IsNearHyphen(int position)
    {
        // A break is skipped when it falls on a hyphen-like character or touches one.
        if (Array.IndexOf(BreakChars, this.text[position]) >= 0)

        {
            return true;
        }

        // The preceding character is checked only when position > 1, and the following one only
        // when position < Length - 2.
        if (position > 1 && Array.IndexOf(BreakChars, this.text[position - 1]) >= 0)

        {
            return true;
        }

        if (position < this.text.Length - 2 && Array.IndexOf(BreakChars, this.text[position + 1]) >= 0)

        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// At offset 0 and at the run's end, a separate new run is handed to the parent. Inside the
    /// run, the text is cut into head and tail, a hyphen run and a tail run follow the original in
    /// turn, and the original keeps the head with a style trimmed to the first index characters.
    /// </summary>
    private static void SplitRun(TextRun run, int index)
    {
        if (index == 0)
        {
            var style = run.auby();
            run.cflt().ccks(run, new TextRun(ResourceStrings.GetString(-1865412668), false, style == null ? null : StyleHelper.aiev(style)));
        }
        else if (index == run.aubz().Length)
        {
            var style = run.auby();
            run.cflt().cckq(run, new TextRun(ResourceStrings.GetString(-1865412668), false, style == null ? null : StyleHelper.aiew(style)));
        }
        else
        {
            var head = run.aubz().Substring(0, index);
            var tail = run.aubz().Substring(index);
            run.auca(head);
            var style = run.auby();
            var hyphen = new TextRun(ResourceStrings.GetString(-1865412668), false, style == null ? null : StyleHelper.aiev(StyleHelper.aieu(style, index)));
            run.cflt().cckq(run, hyphen);
            style = run.auby();
            run.cflt().cckq(hyphen, new TextRun(tail, false, style == null ? null : StyleHelper.aieu(style, index)));
            run.ajck(run.auby()?.__nbc8334e6c8b5e70844ff40f2(0, index));
        }
    }

    internal bool TryAppendRun(TextRun run)
    {
        // A run for which aubm() is true can only start an empty buffer.
        if (this.text.Length > 0 && run.aubm())

        {
            return false;
        }

        if (this.context.cqkb(run))

        {
            return false;
        }

        this.UpdateCulture(run);
        // The start offset is recorded before appending, so it is the run's first character
        // position.
        this.runs.Add(new KeyValuePair<int, TextRun>(
            this.text.Length, run));
        text.Append(run.aubz());
        return true;
    }

    /// <summary>
    /// Field text joins the buffer and updates the culture but adds no run entry.
    /// </summary>
    internal bool AppendObject(FieldResult field)
    {
        var value = this.context.cqjw(field);
        this.UpdateCulture(field);
        text.Append(value);
        return true;
    }

    internal static bool HasVisibleContent(FloatingDrawing drawing) => drawing.arbl();

    /// <summary>
    /// The first node sets the culture. Any later node with a different culture instance clears it
    /// to null, which then stays null for the rest of the walk.
    /// </summary>
    private void UpdateCulture(BoundaryLink node)
    {
        if (this.text.Length == 0)

        {
            this.culture = GetCulture(node);
        }
        else if (!ReferenceEquals(
                     GetCulture(node),
                     this.culture))

        {
            this.culture = null;
        }
    }

    private static System.Globalization.CultureInfo GetCulture(BoundaryLink node) =>
        node.cflt().GetContent() is External.Rendering.DocumentObjectModel.FormattedText formatted
            ? formatted.Font.anzp()
            : null;

    /// <summary>
    /// Removes each match and records its index in the input text.
    /// </summary>
    private string RecordRemoval(Match match)
    {
        this.removedIndices.Add(match.Index);
        return string.Empty;
    }
}
