using System;

/// <summary>
/// Groups a name, a value type and three conversion delegates (formatter, parser and display
/// formatter), which are set once through private setters in the constructor. Callers take a
/// delegate out and invoke it. A null delegate is stored as given and only fails when it is
/// invoked.
/// </summary>
internal sealed class PropertyConverter
{
    private string name;
    private Type valueType;
    private Converter<object, string> formatter;
    private Converter<string, object> parser;
    private Converter<object, string> displayFormatter;
    public PropertyConverter(string name, Type valueType, Converter<object, string> formatter, Converter<string, object> parser, Converter<object, string> displayFormatter)
    {
        SetName(name);
        SetValueType(valueType);
        SetFormatter(formatter);
        SetParser(parser);
        SetDisplayFormatter(displayFormatter);
    }
    public string GetName()
    {
        return name;
    }
    private void SetName(string value)
    {
        name = value;
    }
    public Type GetValueType()
    {
        return valueType;
    }
    private void SetValueType(Type value)
    {
        valueType = value;
    }
    public Converter<object, string> GetFormatter()
    {
        return formatter;
    }
    private void SetFormatter(Converter<object, string> value)
    {
        formatter = value;
    }
    public Converter<string, object> GetParser()
    {
        return parser;
    }
    private void SetParser(Converter<string, object> value)
    {
        parser = value;
    }
    public Converter<object, string> GetDisplayFormatter()
    {
        return displayFormatter;
    }
    private void SetDisplayFormatter(Converter<object, string> value)
    {
        displayFormatter = value;
    }
    public string FormatWithPrefix(object value)
    {
        // The formatter output follows the opening quote directly, so a formatter returning xs:int
        // yields xsi:type="xs:int, with no closing quote added here.
        return "xsi:type=\"" + GetFormatter()(value);
    }
}
