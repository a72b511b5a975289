/*
 * Stores rich text as one string plus a list of runs. Each run marks the index where a character
 * format starts and lasts until the next run or the end of the text. Append adds a run at the
 * current text length and extends the text. ApplyFormat first calls SplitRuns, so run boundaries
 * exist at both ends of the range, then updates the formats of the runs inside it. Enumeration
 * merges neighbouring runs with equal formats into FontSpec pieces, and Clone copies every format
 * with Copy2, so a clone and its source share no format object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Spreadsheet;

// Represents rich text list.
internal sealed class TextRuns : IEquatable<TextRuns>, IEnumerable<FontSpec>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ExcelFile excelFile;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string text;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly SortedRanks<RunSegment> formattingRuns = new SortedRanks<RunSegment>();

    public TextRuns(ExcelFile excelFile)
    {
        this.excelFile = excelFile;
    }

    public TextRuns(ExcelFile excelFile, string text)
        : this(excelFile)
    {
        Append(new FontSpec(excelFile, text, null));
    }

    public string GetText()
    {
        return text;
    }

    private void SetText(string value)
    {
        text = value;
    }

    public void Append(FontSpec formattedText)
    {
        ArgumentGuard.ThrowIfNull(formattedText, nameof(formattedText));

        // The new run starts at the current length, or at 0 for null or empty text: appending "cd"
        // to "ab" adds a run at 2 and the text becomes "abcd".
        formattingRuns.Add(new RunSegment(string.IsNullOrEmpty(GetText()) ? 0 : GetText().Length, formattedText.GetFont().GetFormat()));
        SetText(GetText() + formattedText.GetName());
    }

    /// <summary>
    /// Returns the converted format only when one run spans exactly from startIndex to startIndex +
    /// characterCount. With runs at 0 and 3 over five characters, (0, 3) and (3, 2) match, while
    /// (0, 5) or (1, 2) fall back to defaultValue.
    /// </summary>
    public TValue Resolve<TValue>(int startIndex, int characterCount, CharacterFormat defaultValue, Converter<CharacterFormat, TValue> convert)
    {
        RunSegment previous = null;
        RunSegment current = null;

        for (var i = 0; i < formattingRuns.Count; i++)
        {
            current = formattingRuns[i];

            if (previous != null && previous.GetStartIndex() == startIndex && current.GetStartIndex() - previous.GetStartIndex() == characterCount)
            {
                return convert(previous.GetFormat() ?? defaultValue);
            }

            previous = current;
        }

        // The last run has no successor, so its length is measured to the end of the text.
        if (previous != null && previous.GetStartIndex() == startIndex && GetText().Length - previous.GetStartIndex() == characterCount)
        {
            return convert(previous.GetFormat() ?? defaultValue);
        }

        return convert(defaultValue);
    }

    /// <summary>
    /// After splitting, every run lying inside the range is updated. A run with no format first
    /// gets a copy of value, so update may receive null when value is null. For example, "hello"
    /// with one run at 0 and ApplyFormat(1, 2) leaves runs at 0, 1 and 3, and only the run at 1 is
    /// passed to update.
    /// </summary>
    public void ApplyFormat(int startIndex, int characterCount, CharacterFormat value, Action<CharacterFormat> update)
    {
        RunSegment previous = null;
        RunSegment current = null;

        SplitRuns(startIndex, characterCount, value);

        for (var i = 0; i < formattingRuns.Count; i++)
        {
            current = formattingRuns[i];

            if (previous != null && previous.GetStartIndex() >= startIndex && current.GetStartIndex() <= startIndex + characterCount)
            {
                if (previous.GetFormat() == null)
                {
                    previous.SetFormat(value != null ? value.Copy2() : null);
                }

                update(previous.GetFormat());
            }

            previous = current;
        }

        // The final run counts only if the range reaches the end of the text.
        if (previous != null && previous.GetStartIndex() >= startIndex && GetText().Length <= startIndex + characterCount)
        {
            if (previous.GetFormat() == null)
            {
                previous.SetFormat(value != null ? value.Copy2() : null);
            }

            update(previous.GetFormat());
        }
    }

    /// <summary>
    /// Runs without a format are skipped.
    /// </summary>
    public void ForEachFormat(Action<CharacterFormat> action)
    {
        RunSegment current = null;

        for (var i = 0; i < formattingRuns.Count; i++)
        {
            current = formattingRuns[i];

            if (current.GetFormat() != null)
            {
                action(current.GetFormat());
            }
        }
    }

    public TextRuns Clone()
    {
        return Clone(excelFile);
    }


    /// <summary>
    /// The text string is shared, but each run and its format are copied, so later format edits on
    /// either instance do not reach the other.
    /// </summary>
    public TextRuns Clone(ExcelFile otherExcelFile)
    {
        var otherRichText = new TextRuns(otherExcelFile);
        otherRichText.SetText(this.GetText());

        foreach (var run in this.formattingRuns)
        {
            otherRichText.formattingRuns.Add(new RunSegment(run.GetStartIndex(), run.GetFormat() != null ? run.GetFormat().Copy2() : null));
        }

        return otherRichText;
    }

    /// <summary>
    /// Makes sure runs begin at index and at index + count, each only when it falls inside the
    /// text. A new boundary copies the format of the run it splits, or value when that run has
    /// none, so characters outside the range keep their look. An existing run at index without a
    /// format receives a copy of value instead.
    /// </summary>
    private void SplitRuns(int index, int count, CharacterFormat value)
    {
        RunSegment current = null;
        CharacterFormat previousCharacters = value;
        var found = false;

        for (var i = 0; i < formattingRuns.Count; i++)
        {
            current = formattingRuns[i];

            if (current.GetStartIndex() < index)
            {
                // Remember formatting for characters before new start index.
                previousCharacters = current.GetFormat() ?? value;
            }
            else if (current.GetStartIndex() == index)
            {
                current.SetFormat(current.GetFormat() ?? (value != null ? value.Copy2() : null));
                found = true;
                break;
            }
            else
            {
                break;
            }
        }

        if (!found && index < GetText().Length)
        {
            formattingRuns.Add(new RunSegment(index, previousCharacters != null ? previousCharacters.Copy2() : null));
        }


        // Reset before the second pass; unlike the first pass, this one leaves an existing run at
        // endIndex untouched.
        previousCharacters = value;
        found = false;

        var endIndex = index + count;

        for (var i = 0; i < formattingRuns.Count; i++)
        {
            current = formattingRuns[i];

            if (current.GetStartIndex() < endIndex)
            {
                // Remember formatting for characters before end index.
                previousCharacters = current.GetFormat() ?? value;
            }
            else if (current.GetStartIndex() == endIndex)
            {
                found = true;
                break;
            }
        }

        if (!found && endIndex < GetText().Length)
        {
            formattingRuns.Add(new RunSegment(endIndex, previousCharacters != null ? previousCharacters.Copy2() : null));
        }
    }

    /// <summary>
    /// Two instances are equal when the text matches and the runs match pair by pair on start index
    /// and format.
    /// </summary>
    public bool Equals(TextRuns other)
    {
        if (other == null)
            return false;

        if (ReferenceEquals(this, other))
            return true;

        if (this.GetText() != other.GetText())
            return false;

        if (this.formattingRuns.Count != other.formattingRuns.Count)
            return false;

        for (var i = 0; i < this.formattingRuns.Count; i++)
        {
            if (!this.formattingRuns[i].Equals(other.formattingRuns[i]))
                return false;
        }

        return true;
    }

    public override int GetHashCode()
    {
        var hashCoder = default(HashBuilder);

        // Null and empty text hash the same way.
        hashCoder.Add((!string.IsNullOrEmpty(this.GetText()) ? this.GetText() : string.Empty).GetHashCode());

        for (var i = 0; i < this.formattingRuns.Count; i++)
        {
            hashCoder.Add(this.formattingRuns[i].GetHashCode());
        }

        return hashCoder.ToHashCode();
    }

    public override bool Equals(object obj)
    {
        var richText = obj as TextRuns;

        return richText != null && Equals(richText);
    }

    /// <summary>
    /// A run is sorted by start index alone; equality also requires equal formats, and two null
    /// formats count as equal.
    /// </summary>
    private sealed class RunSegment : IFilterState<CharacterFormat>, IComparable<RunSegment>, IEquatable<RunSegment>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int startIndex;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CharacterFormat format;

        public RunSegment(int index, CharacterFormat value)
        {
            SetStartIndex(index);
            SetFormat(value);
        }

        public int GetStartIndex()
        {
            return startIndex;
        }

        private void SetStartIndex(int value)
        {
            startIndex = value;
        }

        public CharacterFormat GetFormat()
        {
            return format;
        }

        public void SetFormat(CharacterFormat value)
        {
            format = value;
        }

        public int CompareTo(RunSegment other)
        {
            ArgumentGuard.ThrowIfNull(other, nameof(other));

            return GetStartIndex().CompareTo(other.GetStartIndex());
        }

        public bool Equals(RunSegment other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            if (this.GetStartIndex() != other.GetStartIndex())
                return false;

            if (GetFormat() == null)
                return other.GetFormat() == null;

            return GetFormat().Equals(other.GetFormat());
        }

        public override int GetHashCode()
        {
            return HashBuilder.Combine(this.GetStartIndex().GetHashCode(), HashCodeExtensions.SafeHashCode(GetFormat()));
        }

        public override bool Equals(object obj)
        {
            var other = obj as RunSegment;
            return other != null && Equals(other);
        }

        CharacterFormat IFilterState<CharacterFormat>.GetValue()
        {
            return GetFormat();
        }

        void IFilterState<CharacterFormat>.SetValue(CharacterFormat value)
        {
            SetFormat(value);
        }

        bool IFilterState<CharacterFormat>.IsActive()
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Yields one FontSpec per group of neighbouring runs whose formats are the same object or are
    /// equal. Runs at 0 (F), 2 (F) and 4 (G) over "abcdef" yield "abcd" with F and "ef" with G.
    /// </summary>
    public IEnumerator<FontSpec> GetEnumerator()
    {
        RunSegment previousPart = null;
        RunSegment currentPart = null;
        var formattedText = string.Empty;
        int i;

        for (i = 0; i < this.formattingRuns.Count; i++)
        {
            currentPart = this.formattingRuns[i];

            if (previousPart != null)
            {
                if (ReferenceEquals(previousPart.GetFormat(), currentPart.GetFormat()) || (previousPart.GetFormat() != null && previousPart.GetFormat().Equals(currentPart.GetFormat())))
                {
                    // Keeps the group's first run, so the substring starts where the group began.
                    currentPart = previousPart;
                }
                else
                {
                    formattedText = this.GetText().Substring(previousPart.GetStartIndex(), currentPart.GetStartIndex() - previousPart.GetStartIndex());
                    yield return new FontSpec(this.excelFile, formattedText, previousPart.GetFormat());
                }
            }

            previousPart = currentPart;
        }

        if (previousPart != null) // Last formatting part reached
        {
            formattedText = this.GetText().Substring(previousPart.GetStartIndex());
            yield return new FontSpec(this.excelFile, formattedText, previousPart.GetFormat());
        }
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    /// <summary>
    /// Folds rich text into the holder's plain text when no run carries a font whose format differs
    /// from the holder's Font. It returns false when there is no rich text or the fonts differ, and
    /// empty text passes without any check.
    /// </summary>
    public static bool TryMerge(IRichTextHolder value)
    {
        var formattedText = value.GetRichText();

        if (formattedText == null)
            return false;

        if (!string.IsNullOrEmpty(formattedText.GetText()))
        {
            var isSameFontForAllText = true;
            var font = value.Font;

            foreach (var t in formattedText)
            {
                if (t.HasFont() &&
                    !((object)t.GetFont().GetFormat()).Equals(font))
                {
                    isSameFontForAllText = false;
                    break;
                }
            }

            if (!isSameFontForAllText)
                return false;
        }

        value.SetText(formattedText.GetText());
        return true;
    }
}
