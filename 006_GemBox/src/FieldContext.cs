/*
 * Bundles field data into an immutable value and keeps per-field settings alongside a result
 * source that is evaluated on demand. FieldSlot only stores and returns what its constructor
 * receives. FieldContext keeps format, style and an enabled switch, and hands this same instance
 * to the handler that CreateHandler builds.
 */
using GemBox.Document;

/// <summary>
/// Because this is a struct, default(FieldSlot) carries null text, fields and value and a false
/// flag.
/// </summary>
internal readonly struct FieldSlot
{
    private readonly string text;
    private readonly Field firstField;
    private readonly Field secondField;
    private readonly bool flag;
    private readonly object value;

    public FieldSlot(string text, Field firstField, Field secondField, bool flag, object value)
    {
        this.text = text;
        this.firstField = firstField;
        this.secondField = secondField;
        this.flag = flag;
        this.value = value;
    }


    public string GetText()
    {
        return text;
    }

    public Field GetFirstField()
    {
        return firstField;
    }

    public Field GetSecondField()
    {
        return secondField;
    }


    public bool GetFlag()
    {
        return flag;
    }


    public object GetValue()
    {
        return value;
    }
}

internal class FieldContext : ContextBase
{
    private System.Func<FieldResult> resolver;
    private FieldFormat format;
    private FieldStyle style;
    private bool enabled;

    public FieldFormat GetFormat()
    {
        return format;
    }

    public void SetFormat(FieldFormat format)
    {
        this.format = format;
    }

    public FieldStyle GetStyle()
    {
        return style;
    }

    public void SetStyle(FieldStyle style)
    {
        this.style = style;
    }

    public bool GetEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool enabled)
    {
        this.enabled = enabled;
    }

    /// <summary>
    /// The resolver runs again on every call, and its result is not cached. With no resolver set,
    /// each call returns a new empty FieldResult.
    /// </summary>
    public FieldResult ResolveResult()
    {
        if (resolver != null)
        {
            return resolver();
        }

        return new FieldResult();
    }

    /// <summary>
    /// Passing null clears the resolver, so ResolveResult goes back to the empty result.
    /// </summary>
    public void SetResolver(System.Func<FieldResult> figure)
    {
        resolver = figure;
    }

    public override ContextState CreateHandler()
    {
        return new ContextHandler(this);
    }
}
