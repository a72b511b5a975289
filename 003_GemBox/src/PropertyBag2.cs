/*
 * A named bag of string-keyed values. Clone copies the name and builds a new dictionary with the
 * same entries, so adding or removing keys in a clone leaves the original alone while the value
 * objects stay shared.
 */
using System.Collections.Generic;

internal sealed class PropertyBag2
{
    private string name;
    private IDictionary<string, object> values = new Dictionary<string, object>();

    public PropertyBag2()
    {
    }

    public string GetName()
    {
        return this.name;
    }

    public void SetName(string value)
    {
        this.name = value;
    }

    public IDictionary<string, object> GetValues()
    {
        return this.values;
    }

    public void SetValues(IDictionary<string, object> value)
    {
        this.values = value;
    }

    public PropertyBag2 Clone()
    {
        var cloned = new PropertyBag2();

        cloned.SetName(this.GetName());
        cloned.SetValues(new Dictionary<string, object>(this.GetValues()));

        return cloned;
    }
}
