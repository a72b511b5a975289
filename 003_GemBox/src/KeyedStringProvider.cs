/*
 * Returns the same fixed text from Format for every value and ignores the argument.
 */
using System;

#pragma warning disable

internal sealed class KeyedStringProvider : IFormatter
{
    private string text;

    // Methods
    public KeyedStringProvider(string text)
    {
        // A null text throws ArgumentNullException here, so Text and Format never return null.
        SetText(text ?? throw new ArgumentNullException(StringTable.GetLabel(-535099270)));
    }

    // Property getters
    public string Text()
    {
        return text;
    }

    // Private methods
    private void SetText(string value)
    {
        text = value;
    }

    // IFormatter implementation
    public string Format(object value)
    {
        return this.Text();
    }
}
