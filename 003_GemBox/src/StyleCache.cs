/*
 * Interns style override objects and their parts so that equal values share one frozen instance.
 * Targets whose override is still mutable are queued. When the queue is full, or on Flush, each
 * queued override that is still unfrozen is interned, and its target is pointed at the shared
 * copy. Each part type has its own dictionary mapping a value to its canonical instance, and a
 * value is frozen before it becomes a key.
 */
using System.Collections.Generic;

internal sealed partial class StyleCache
{
    /// <summary>
    /// Targets awaiting interning; the list's capacity doubles as the batch size that triggers a
    /// flush.
    /// </summary>
    private readonly System.Collections.Generic.List<IFilterState<StyleOverrides>> pendingTargets = new System.Collections.Generic.List<IFilterState<StyleOverrides>>();

    private readonly System.Collections.Generic.Dictionary<IntOrStringValue, IntOrStringValue> fonts = new System.Collections.Generic.Dictionary<IntOrStringValue, IntOrStringValue>();

    private readonly System.Collections.Generic.Dictionary<CellAlignment, CellAlignment> fills = new System.Collections.Generic.Dictionary<CellAlignment, CellAlignment>();

    private readonly System.Collections.Generic.Dictionary<CharacterFormat, CharacterFormat> borders = new System.Collections.Generic.Dictionary<CharacterFormat, CharacterFormat>();

    private readonly System.Collections.Generic.Dictionary<CellBorders2, CellBorders2> alignments = new System.Collections.Generic.Dictionary<CellBorders2, CellBorders2>();

    private readonly System.Collections.Generic.Dictionary<ProtectionFormat, ProtectionFormat> protections = new System.Collections.Generic.Dictionary<ProtectionFormat, ProtectionFormat>();

    private readonly System.Collections.Generic.Dictionary<NullableBoolPair, NullableBoolPair> numberFormats = new System.Collections.Generic.Dictionary<NullableBoolPair, NullableBoolPair>();

    private readonly System.Collections.Generic.Dictionary<StyleOverrides, StyleOverrides> overrides = new System.Collections.Generic.Dictionary<StyleOverrides, StyleOverrides>();

    public StyleCache()
    {
    }

    public int GetCapacity()
    {
        return pendingTargets.Capacity;
    }

    public void SetCapacity(int capacity)
    {
        // Capacity is capped at 50000. Shrinking below the current queue length flushes first,
        // because List rejects a capacity smaller than its count.
        int limited = System.Math.Min(capacity, 50000);

        if (limited < pendingTargets.Count)
        {
            Flush();
        }

        pendingTargets.Capacity = limited;
    }

    public void ReplaceStyle(GemBox.Spreadsheet.Style oldStyle, GemBox.Spreadsheet.Style newStyle)
    {
        System.Collections.Generic.List<StyleOverrides> matches = new System.Collections.Generic.List<StyleOverrides>();

        // Matches are collected first, because removing from a dictionary while enumerating its
        // keys throws.
        foreach (StyleOverrides item in overrides.Keys)
        {
            if ((object)item.GetStyle() == (object)oldStyle)
            {
                matches.Add(item);
            }
        }

        foreach (StyleOverrides match in matches)
        {
            // Each entry leaves the dictionary before its style changes and goes back in
            // afterward, so it is stored under its new value.
            overrides.Remove(match);

            match.AssignStyle(newStyle);

            StringHelper.TryAdd<StyleOverrides, StyleOverrides>(overrides, match, match);
        }
    }

    public void SetTracked(IFilterState<StyleOverrides> target, StyleOverrides value)
    {
        target.SetValue(value);

        Track(target);
    }

    private void Track(IFilterState<StyleOverrides> target)
    {
        StyleOverrides value = target.GetValue();

        // Null or frozen overrides are not queued. For example, with capacity 4 and four queued
        // targets, a fifth target flushes the four and then is queued alone.
        if (value != null && !value.IsFrozen())
        {
            if (pendingTargets.Count == pendingTargets.Capacity)
            {
                Flush();
            }

            pendingTargets.Add(target);
        }
    }

    internal void Flush()
    {
        foreach (IFilterState<StyleOverrides> target in pendingTargets)
        {
            StyleOverrides value = target.GetValue();

            // The value is read again at flush time, so a target whose value became null or frozen
            // since queuing is skipped.
            if (value != null && !value.IsFrozen())
            {
                target.SetValue(this.Intern(value));
            }
        }

        pendingTargets.Clear();
    }

    private void InternParts(StyleOverrides value)
    {
        value.SetFont(InternFont(value.GetFont()));

        value.SetFill(InternFill(value.GetFill()));

        value.SetBorder(InternBorder(value.GetBorder()));

        value.SetAlignment(InternAlignment(value.GetAlignment()));

        value.SetProtection(InternProtection(value.GetProtection()));

        value.SetNumberFormat(InternNumberFormat(value.GetNumberFormat()));

        // Frozen last, after every part has been replaced by its shared instance.
        value.Freeze();
    }

    private static T Intern<T>(System.Collections.Generic.IDictionary<T, T> cache, T value, System.Action<T> prepare) where T : EquatableBase<T>
    {
        if ((object)value == null || value.IsFrozen())
        {
            return value;
        }

        T shared;

        // On a miss, the value is prepared or frozen before insertion so a key never changes while
        // stored, and the value then becomes the canonical copy.
        if (!cache.TryGetValue(value, out shared))
        {
            if (prepare != null)
            {
                prepare.Invoke(value);
            }
            else
            {
                value.Freeze();
            }

            cache.Add(value, shared = value);
        }

        return shared;
    }
}
