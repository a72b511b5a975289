/*
 * Formats any value as a fixed string-table label when enabled and as an empty string when
 * disabled, and neither the value nor the stored label changes the output.
 */
using System;

internal sealed class OptionalLabel : IFormatter
{
    private readonly string label;
    private readonly bool enabled;

    public OptionalLabel(String labelValue, bool isEnabled)
    {
        label = labelValue;
        enabled = isEnabled;
    }

    public string Format(
            object value)
    {
        if (!enabled)
        {
            return string.Empty;
        }

        return StringTable.GetLabel(-535099303);
    }
}
