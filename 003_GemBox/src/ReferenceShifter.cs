/*
 * Adjusts the stored positions of every DefinedNameInfo entry reachable from the sections along
 * one of two axes, or removes those entries. GetAllEntries flattens the sections, their items and
 * each item's ayxo() results into one sequence, and both shift methods walk that sequence. An
 * entry is touched only when its sew() equals cindex and its cross-axis position lies in
 * [initialValue, initialValue + len). A negative moveValue deletes the entries inside the removed
 * band and slides the later ones back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ReferenceShifter : UniqueItemSet
{
    /// <summary>
    /// SetSections replaces this list outright, and GetSections hands back the live list, so
    /// callers can change it in place.
    /// </summary>
    private IList<NamedItemGroup> sections = new List<NamedItemGroup>();
    private IList<string> labels = new List<string>();

    public IList<NamedItemGroup> GetSections()
    {
        return sections;
    }

    public void SetSections(IList<NamedItemGroup> value)
    {
        sections = value;
    }

    public IList<string> GetLabels()
    {
        return labels;
    }

    public void SetLabels(IList<string> value)
    {
        labels = value;
    }

    private IEnumerable<DefinedNameInfo> GetAllEntries()
    {
        foreach (var section in GetSections())
        {
            foreach (var item in section.GetItems())
            {
                foreach (var entry in item.ayxo())
                {
                    yield return entry;
                }
            }
        }
    }

    /// <summary>
    /// Example: with column 5 and moveValue -2, entries whose seu() is 5 or 6 are removed and 7
    /// becomes 5. With moveValue 3, 5 becomes 8 and 4 is left alone.
    /// </summary>
    public void ShiftAlongPrimaryAxis(int cindex, int column, int moveValue, int initialValue, int len)
    {
        foreach (var table in GetAllEntries())
        {
            // Iterates a ToList copy so that removing from GetEntries() during the loop doesn't
            // break the enumeration.
            foreach (var data in table.GetEntries().ToList())
            {
                if (data.sew() == cindex && data.ser() >= initialValue &&
                    data.ser() < (initialValue + len))
                {
                    if (moveValue < 0 && data.seu() >= column &&
                        data.seu() < (column + Math.Abs(moveValue)))
                    {
                        table.GetEntries().Remove(data);
                    }
                    else
                    {
                        if (data.seu() >= column)
                        {
                            data.sev(data.seu() + moveValue);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Works like ShiftAlongPrimaryAxis with ser() and seu() swapped: the band test uses seu(), and
    /// the shifted value is written back through ses().
    /// </summary>
    public void ShiftAlongSecondaryAxis(int cindex, int row, int moveValue, int initialValue, int len)
    {
        foreach (var table in GetAllEntries())
        {
            foreach (var data in table.GetEntries().ToList())
            {
                if (data.sew() == cindex && data.seu() >= initialValue &&
                    data.seu() < (initialValue + len))
                {
                    if (moveValue < 0 && data.ser() >= row && data.ser() < (row + Math.Abs(moveValue)))
                    {
                        table.GetEntries().Remove(data);
                    }
                    else
                    {
                        if (data.ser() >= row)
                        {
                            data.ses(data.ser() + moveValue);
                        }
                    }
                }
            }
        }
    }
}
