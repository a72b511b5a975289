/// <summary>
/// Label and count start unset until SetLabel and SetCount are called.
/// </summary>
internal sealed class TaggedValue : ValueSourceBase {
    internal TaggedValue(string source) {
        // The source text is set only here, so it never changes after creation.
        algr = source;
    }

    /// <summary>Gets the count.</summary>
    /// <returns>The count.</returns>
    public int GetCount() {
        return algp;
    }

    /// <summary>Sets the count.</summary>
    /// <param name="count">The count.</param>
    public void SetCount(int count) {
        algp = count;
    }

    /// <summary>Gets the label.</summary>
    /// <returns>The label.</returns>
    public string GetLabel() {
        return algq;
    }

    /// <summary>Sets the label.</summary>
    /// <param name="label">The label.</param>
    public void SetLabel(string label) {
        algq = label;
    }

    /// <summary>Gets the source text.</summary>
    public string GetSource() {
        return algr;
    }

    /// <summary>
    /// Only the count (written to sequenceNumber) and the returned label come from this holder; the
    /// workbook, load options, state, request URL and extra are left untouched.
    /// </summary>
    protected override string __nbac315e78fee99650896585b(bool forRecalculation, fhk workbook, gqh loadOptions, ref hza state, ref string requestUrl, ref string extra, ref int sequenceNumber) {
        sequenceNumber = GetCount();
        return GetLabel();
    }
}
