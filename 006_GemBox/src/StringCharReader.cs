/*
 * Walks a non-empty string one character at a time, holding the position in the start index and
 * that character's code in the end index.
 */
using System;

internal sealed class StringCharReader : DisposableResource
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string text;

    public StringCharReader(string text)
    {
        if(string.IsNullOrEmpty(text))
            throw new ArgumentException(ResourceStrings.GetString(-1865043468), ResourceStrings.GetString(-1865058518));

        SetEndIndex(text[0]);

        this.text = text;
    }

    public string GetText()
    {
        return this.text;
    }

    protected override void ReleaseResources()
    {
        this.text = null;
    }

    /// <summary>
    /// Each call moves one position on and returns true. Past the last character it stores -1 in
    /// the end index and returns false from then on.
    /// </summary>
    public override bool CanRelease()
    {
        if(GetEndIndex() >= 0)
        {
            int position = GetStartIndex();
            SetStartIndex(position + 1);

            if(GetStartIndex() < text.Length)
            {
                SetEndIndex(text[GetStartIndex()]);
                return true;
            }

            SetEndIndex(-1);
        }

        return false;
    }
}
