/*
 * A mutable bag of style data: a name, a lock flag, two string maps, a string list and one more
 * string map. The getters return the live collections, and the setters store the given reference.
 * Clone is the way to get copies that can be changed separately.
 */
using System.Collections.Generic;

internal sealed class StyleSettings
{
    private string name;
    private bool isLocked;
    private IDictionary<string, string> properties = new Dictionary<string, string>();
    private IDictionary<string, string> options = new Dictionary<string, string>();
    private IList<string> items = new List<string>();
    private IDictionary<string, string> extras = new Dictionary<string, string>();

    public StyleSettings()
    {
    }

    public IDictionary<string, string> GetProperties()
    {
        return this.properties;
    }

    public void SetProperties(IDictionary<string, string> value)
    {
        this.properties = value;
    }

    internal IDictionary<string, string> GetOptions()
    {
        return this.options;
    }

    internal void SetOptions(IDictionary<string, string> value)
    {
        this.options = value;
    }

    public IList<string> GetItems()
    {
        return this.items;
    }

    public void SetItems(IList<string> value)
    {
        this.items = value;
    }

    public string GetName()
    {
        return this.name;
    }

    public void SetName(string value)
    {
        this.name = value;
    }

    internal IDictionary<string, string> GetExtras()
    {
        return this.extras;
    }

    internal void SetExtras(IDictionary<string, string> value)
    {
        this.extras = value;
    }

    public bool GetIsLocked()
    {
        return this.isLocked;
    }

    public void SetIsLocked(bool value)
    {
        this.isLocked = value;
    }

    /// <summary>
    /// New Dictionary and List instances are built around the same strings, so edits to the clone's
    /// collections leave this object alone. The copies use the default comparer whatever the source
    /// used. A null collection stored through a setter makes this method throw
    /// ArgumentNullException.
    /// </summary>
    public StyleSettings Clone()
    {
        StyleSettings copy = new StyleSettings();
        copy.SetProperties(new Dictionary<string, string>(this.GetProperties()));
        copy.SetOptions(new Dictionary<string, string>(this.GetOptions()));
        copy.SetItems(new List<string>(this.GetItems()));
        copy.SetName(this.GetName());
        copy.SetExtras(new Dictionary<string, string>(this.GetExtras()));
        copy.SetIsLocked(this.GetIsLocked());
        return copy;
    }
}
