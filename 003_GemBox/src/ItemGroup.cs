using System;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using GemBox.Spreadsheet;

internal sealed class ItemGroup
{
    private string name;
    private readonly List<FilterItem> items = new List<FilterItem>();
    public ItemGroup()
    {
    }
    /// <summary>
    /// Empty means the group holds no items. The name does not count.
    /// </summary>
    public bool IsEmpty()
    {
        return GetItems().Count == 0;
    }
    public List<FilterItem> GetItems()
    {
        return items;
    }
    public string GetName()
    {
        return name;
    }
    public void SetName(string value)
    {
        name = value;
    }
}
