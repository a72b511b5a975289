/*
 * A mutable name plus a string-keyed property dictionary. Clone copies the name and builds a new
 * dictionary with the same entries. Adding or removing keys on the copy leaves the original
 * unchanged, but both bags refer to the same value objects.
 */
using System;
using System.Collections.Generic;

internal sealed class PropertyBag
{
    #region Constructors
    
    public PropertyBag() { }
    #endregion
    #region PublicMethods

    public String GetName()
    {
        return this.name;
    }

    public void SetName(String value)
    {
        this.name = value;
    }

    public IDictionary<String, Object> GetProperties()
    {
        return this.properties;
    }

    public void SetProperties(IDictionary<String, Object> value)
    {
        this.properties = value;
    }

    public PropertyBag Clone()
    {
        var copy = new PropertyBag();
        copy.SetName(this.GetName());
        // The Dictionary copy constructor throws ArgumentNullException if properties was set to
        // null.
        copy.SetProperties(new Dictionary<String, Object>(this.GetProperties()));
        return copy;
    }
    #endregion

    private String name;

    /// <summary>
    /// Starts as an empty dictionary, so a new bag can be cloned or filled at once.
    /// </summary>
    private IDictionary<String, Object> properties = new Dictionary<String, Object>();
}
