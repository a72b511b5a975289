/*
 * Builds, once in its constructor, a map from each list paragraph and each ListNum field of a
 * document to a ListItem carrying the numbers computed for it. Paragraphs are visited in document
 * order. Numbering is kept by three ListNumberTracker instances, for section body, header/footer
 * and text box content, chosen by the element's nearest such ancestor. Each tracker keeps
 * per-style level counters keyed by ListStyleKey, and restarts registered counters when numbering
 * moves back to a shallower level. Disposing an enumerator clears the document's cjzf when it
 * holds this map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using GemBox.Document;

/// <summary>
/// Provides list item indexing.
/// </summary>
internal sealed partial class ListItemMap : IEnumerable<ListItem>, IEnumerable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<Element, ListItem> items;

    /// <summary>
    /// Initializes new <see cref="ListItemMap"/> instance.
    /// </summary>
    internal ListItemMap(DocumentModel document)
    {
        items = new Dictionary<Element, ListItem>();
        vyg = document;
        // Separate trackers keep header/footer and text box numbering from continuing the body's
        // counts.
        ListNumberTracker sectionTracker = new ListNumberTracker();
        ListNumberTracker headerFooterTracker = new ListNumberTracker();
        ListNumberTracker textBoxTracker = new ListNumberTracker();
        ListStyleProvider styleProvider = null;
        // The latest list format, kept across paragraphs. ListNum fields use it for template and
        // level when they give no template of their own.
        ListFormat listFormat = null;

        foreach (Paragraph paragraph in document.GetChildElements(true, ElementType.Paragraph))
        {
            ListFormat paragraphFormat = paragraph.ListFormat;
            if (paragraphFormat.IsList)
            {
                listFormat = paragraphFormat;
                int[] startValueOverrides = null;
                // The default branch covers TextBox, the only other value GetContainerType
                // returns.
                switch (GetContainerType(paragraph.Parent))
                {
                    case ElementType.HeaderFooter:
                        startValueOverrides = headerFooterTracker.GetNumbers(paragraphFormat);
                        break;
                    case ElementType.Section:
                        startValueOverrides = sectionTracker.GetNumbers(paragraphFormat);
                        break;
                    default:
                        if (GetContainerType(paragraph.Parent) == ElementType.TextBox)
                        {
                            startValueOverrides = textBoxTracker.GetNumbers(paragraphFormat);
                        }
                        break;
                }

                items.Add(paragraph, new ListItem(paragraph, startValueOverrides));
            }

            // Per-paragraph state for fields. level is the last field's level and stays null
            // before the first field. atStart stays true until content other than a qualifying run
            // is met. previousFieldFormat is the format of this paragraph's last field.
            int? level = null;
            bool atStart = true;
            ListFormat previousFieldFormat = null;
            foreach (Element element in paragraph.GetChildElements(descendants: true))
            {
                Field field = element as Field;
                if (field == null || field.FieldType != FieldType.ListNum)
                {
                    if (!atStart)
                    {
                        continue;
                    }

                    // Only the first non-qualifying element changes this state, since later ones
                    // hit the continue above. level + 1 stays null while no field has set level.
                    // For example, a field at level 2 followed by such an element leaves level 3,
                    // which the next field without a level switch takes.
                    Run run = element as Run;
                    if (run == null || !StringJoiner2.bowf(run.Text))
                    {
                        atStart = false;
                        level = level + 1;
                    }

                    continue;
                }

                ListStyleOverrides listInfo = null;
                int? levelNumber = null;
                int? startAt = null;
                // The unnamed argument selects a template by name. The two named switches give a
                // one-based level and a start value, both parsed with invariant culture and
                // ignored when they are not integers.
                foreach (FieldInstruction current in FieldInstruction.cyce(field.GetInstructionText()))
                {
                    string switchName = current.cycl();
                    if (switchName == "")
                    {
                        // The style provider is created at most once in this constructor and then
                        // reused.
                        ListStyleProvider provider = styleProvider;
                        if (styleProvider == null)
                        {
                            provider = new ListStyleProvider(document);
                            styleProvider = provider;
                        }

                        listInfo = provider.GetTemplateByName(current.cycm());
                    }
                    else if (switchName == ResourceStrings.GetString(-1865225443))
                    {
                        if (int.TryParse(current.cycm(), NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out var parsedLevel))
                        {
                            // Converts the level to zero-based and clamps it to 0..8: 3 gives 2, 0
                            // gives 0, and 12 gives 8.
                            levelNumber = Math.Min(8, Math.Max(0, parsedLevel - 1));
                        }
                    }
                    else if (switchName == ResourceStrings.GetString(-1865225688))
                    {
                        if (int.TryParse(current.cycm(), NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out var parsedStart))
                        {
                            startAt = parsedStart;
                        }
                    }
                }

                // Without a level switch, the level is 0 when there is neither a template nor an
                // earlier list. For the paragraph's first field, a template gives 0, a list
                // paragraph gives one level deeper than its own, and otherwise the last list
                // format's level is reused. Later fields go one deeper while still at the start,
                // and otherwise keep level.
                if (!levelNumber.HasValue)
                {
                    if (listInfo == null && listFormat == null)
                    {
                        levelNumber = 0;
                    }
                    else if (!level.HasValue)
                    {
                        levelNumber = ((listInfo != null) ? 0 : (paragraphFormat.IsList ? (paragraphFormat.ListLevelNumber + 1) : ((listFormat == null) ? 0 : listFormat.ListLevelNumber)));
                    }
                    else
                    {
                        levelNumber = (atStart ? (level + 1) : level);
                    }
                }

                // Only the upper bound is applied here. The result is also stored as the level
                // that later fields in this paragraph build on.
                level = (levelNumber = Math.Min(8, levelNumber ?? 0));
                // Without a template, the field follows the previous field in this paragraph, or
                // else the last list format. With neither, the document's outline template is
                // used.
                if (listInfo == null)
                {
                    if (previousFieldFormat != null)
                    {
                        listInfo = previousFieldFormat.clhs();
                    }
                    else if (listFormat == null)
                    {
                        ListStyleProvider provider = styleProvider;
                        if (styleProvider == null)
                        {
                            provider = new ListStyleProvider(document);
                            styleProvider = provider;
                        }

                        listInfo = provider.GetOutlineTemplate();
                    }
                    else
                    {
                        listInfo = listFormat.clhs();
                    }
                }

                ListItemElement fieldItem = new FieldWrapper(field, listInfo, levelNumber ?? 0, startAt);
                ListFormat fieldFormat = fieldItem.ListFormat;
                previousFieldFormat = fieldFormat;
                // Only a field at the start of the paragraph becomes the list format that later
                // fields and paragraphs fall back to.
                if (atStart)
                {
                    listFormat = fieldFormat;
                }

                int[] startValueOverrides2 = null;
                switch (GetContainerType(field.Parent))
                {
                    case ElementType.HeaderFooter:
                        startValueOverrides2 = headerFooterTracker.GetNumbers(fieldFormat);
                        break;
                    case ElementType.Section:
                        startValueOverrides2 = sectionTracker.GetNumbers(fieldFormat);
                        break;
                    default:
                        if (GetContainerType(field.Parent) == ElementType.TextBox)
                        {
                            startValueOverrides2 = textBoxTracker.GetNumbers(fieldFormat);
                        }
                        break;
                }

                ListItem value = new ListItem(fieldItem, startValueOverrides2);
                items.Add(field, value);
            }
        }
    }

    /// <summary>
    /// Returns null for any element that is neither a list paragraph nor a ListNum field.
    /// </summary>
    public ListItem GetItem(Element element)
    {
        ListItem result;
        if (!items.TryGetValue(element, out result))
        {
            return null;
        }

        return result;
    }

    public IEnumerator<ListItem> GetEnumerator()
    {
        return new ListItemEnumerator(this);
    }

    /// <summary>
    /// Walks up Parent to the nearest section, header/footer or text box. For example, a paragraph
    /// in a table cell inside a text box resolves to TextBox.
    /// </summary>
    private static ElementType GetContainerType(Element element)
    {
        ElementType elementType = element.ElementType;
        if (elementType == ElementType.Section || elementType == ElementType.HeaderFooter || elementType == ElementType.TextBox)
        {
            return element.ElementType;
        }

        return GetContainerType(element.Parent);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    private sealed class ListItemEnumerator : IEnumerator<ListItem>, IEnumerator, IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ListItemMap owner;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IEnumerator<ListItem> inner;

        public ListItemEnumerator(ListItemMap owner)
        {
            this.owner = owner;
            inner = owner.items.Values.GetEnumerator();
        }

        /// <summary>
        /// Besides disposing the dictionary enumerator, this clears the document's cjzf when it
        /// still refers to this same map.
        /// </summary>
        public void Dispose()
        {
            inner.Dispose();
            if (ReferenceEquals(owner.vyg.cjzf, owner))
            {
                owner.vyg.cjzf = null;
            }
        }

        public ListItem Current
        {
            get
            {
                return inner.Current;
            }
        }

        public bool MoveNext()
        {
            return inner.MoveNext();
        }

        public void Reset()
        {
            inner.Reset();
        }

        object IEnumerator.Current
        {
            get
            {
                return Current;
            }
        }
    }

    /// <summary>
    /// A null value marks a restarted counter. GetNumbers sets it back to the level's StartAt on
    /// its next use.
    /// </summary>
    private sealed class LevelCounter
    {
        private int? value;

        public LevelCounter(int startAt)
        {
            SetValue(startAt);
        }

        public int? GetValue()
        {
            return value;
        }

        public void SetValue(int? value)
        {
            this.value = value;
        }
    }

    /// <summary>
    /// Two styles that both have a cllp() value are equal when the values match. Two styles that
    /// both lack one are equal only when they are the same object, and mixed pairs are never equal.
    /// GetHashCode follows the same split.
    /// </summary>
    private struct ListStyleKey : IEquatable<ListStyleKey>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly ListStyle style;

        public ListStyleKey(ListStyle style)
        {
            this.style = style;
        }

        public bool Equals(ListStyleKey other)
        {
            if (style.cllp().HasValue && other.style.cllp().HasValue)
            {
                return style.cllp().Value == other.style.cllp().Value;
            }

            if (!style.cllp().HasValue && !other.style.cllp().HasValue)
            {
                return ReferenceEquals(style, other.style);
            }

            return false;
        }

        public override bool Equals(object obj)
        {
            if (obj is ListStyleKey other)
            {
                return Equals(other);
            }

            return false;
        }

        public override int GetHashCode()
        {
            int? id = style.cllp();
            if (!id.HasValue)
            {
                return style.GetHashCode();
            }

            return id.GetValueOrDefault();
        }
    }

    private sealed class ListNumberTracker
    {
        /// <summary>
        /// Nine counters per style, one for each list level 0..8, each created on first use.
        /// </summary>
        private readonly Dictionary<ListStyleKey, LevelCounter[]> counters = new Dictionary<ListStyleKey, LevelCounter[]>();

        /// <summary>
        /// For each style and each level r, the counters that restart when numbering returns to
        /// level r or shallower.
        /// </summary>
        private readonly Dictionary<ListStyleKey, IList<LevelCounter>[]> restarts = new Dictionary<ListStyleKey, IList<LevelCounter>[]>();

        /// <summary>
        /// Level formats whose start override has already been applied, so each override takes
        /// effect only once.
        /// </summary>
        private readonly Dictionary<ListLevelFormat, object> overriddenLevels = new Dictionary<ListLevelFormat, object>();

        /// <summary>
        /// Level of the last numbered item per style. It counts as 0 before the first item.
        /// </summary>
        private readonly Dictionary<ListStyleKey, int> lastLevels = new Dictionary<ListStyleKey, int>();

        /// <summary>
        /// Returns one number for each level from 0 to the item's level; deeper entries stay 0.
        /// Ancestor levels keep their value, and only the item's own level advances. Example, with
        /// StartAt 1 and RestartAfterLevel 1 on level 1: items at levels 0,1,1,0,1 get [1], [1,1],
        /// [1,2], [2], [2,1].
        /// </summary>
        public int[] GetNumbers(ListFormat format)
        {
            ListStyle style = format.Style;
            ListStyleKey key = new ListStyleKey(style);
            LevelCounter[] levels;
            if (!counters.TryGetValue(key, out levels))
            {
                counters.Add(key, levels = new LevelCounter[9]);
            }

            int[] numbers = new int[9];
            int levelNumber = format.ListLevelNumber;
            for (int level = 0; level <= levelNumber; level++)
            {
                LevelCounter counter = levels[level];
                ListLevelFormat levelFormat = style.ListLevelFormats[level];
                // A new counter starts at StartAt. It is registered for restart only when its
                // RestartAfterLevel, made zero-based, names a shallower level.
                if (counter == null)
                {
                    levels[level] = counter = new LevelCounter(levelFormat.StartAt);
                    int restartLevel = levelFormat.RestartAfterLevel - 1;
                    if (restartLevel >= 0 && restartLevel < level)
                    {
                        RegisterRestart(key, restartLevel, counter);
                    }
                }
                else
                {
                    int? value = counter.GetValue();
                    if (!value.HasValue)
                    {
                        counter.SetValue(levelFormat.StartAt);
                    }
                    else if (level == levelNumber)
                    {
                        counter.SetValue(value + 1);
                    }
                }

                // The start override comes from the item's own level format rather than the
                // style's, and it replaces the counter once per level format instance.
                if (level == levelNumber)
                {
                    levelFormat = format.ListLevelFormat;
                    int? startOverride = levelFormat.cljf();
                    if (startOverride.HasValue && !overriddenLevels.ContainsKey(levelFormat))
                    {
                        counter.SetValue(startOverride.Value);
                        overriddenLevels.Add(levelFormat, null);
                    }
                }

                numbers[level] = counter.GetValue().GetValueOrDefault();
            }

            int lastLevel;
            if (!lastLevels.TryGetValue(key, out lastLevel))
            {
                lastLevel = 0;
            }

            // The reset happens after the numbers are taken, so it affects only later items at
            // deeper levels.
            if (levelNumber < lastLevel)
            {
                ResetRestarts(key, levelNumber);
            }

            lastLevels[key] = levelNumber;
            return numbers;
        }

        private void RegisterRestart(ListStyleKey key, int level, LevelCounter counter)
        {
            IList<LevelCounter>[] lists;
            if (!restarts.TryGetValue(key, out lists))
            {
                restarts.Add(key, lists = new IList<LevelCounter>[9]);
            }

            IList<LevelCounter> list = lists[level];
            if (list == null)
            {
                list = new List<LevelCounter>();
                lists[level] = list;
            }

            list.Add(counter);
        }

        /// <summary>
        /// Nulls every counter registered at this level or deeper, so each one restarts at its
        /// StartAt when next used.
        /// </summary>
        private void ResetRestarts(ListStyleKey key, int level)
        {
            IList<LevelCounter>[] lists;
            if (restarts.TryGetValue(key, out lists))
            {
                for (int index = level; index < lists.Length; index++)
                {
                    IList<LevelCounter> list = lists[index];
                    if (list != null)
                    {
                        foreach (LevelCounter counter in list)
                        {
                            counter.SetValue(null);
                        }
                    }
                }
            }
        }
    }
}
