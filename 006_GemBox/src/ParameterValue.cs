/*
 * Adds a required, non-empty text label to the sized node's value, index and optional formatter.
 * Empty or null text throws ArgumentException. ToString joins the text, a separator string and the
 * base node's string.
 */
using System;

internal sealed class ParameterValue<T0> : SizedNode<T0>
{
    private string text;

    public ParameterValue(string text, T0 value, int index) : this(text, value, index, (Func<T0, string>)null)
    {
    }

    public ParameterValue(string text, T0 value, int index, Func<T0, string> formatter) : base(value, index, formatter)
    {
        if (string.IsNullOrEmpty(text))
        {
            throw new ArgumentException(ResourceStrings.GetString(-1865053005), ResourceStrings.GetString(-1865053025));
        }
        this.SetText(text);
    }

    public string Text()
    {
        return this.text;
    }

    private void SetText(string value)
    {
        this.text = value;
    }

    public override string ToString()
    {
        return this.Text() + ResourceStrings.GetString(-1865223430) + base.ToString();
    }
}
