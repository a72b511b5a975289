using System.Collections.Generic;


/// <summary>
/// A list of positioned values; every overload of AddEntry ends in the four-argument form, so each
/// entry is built the same way.
/// </summary>
internal sealed class EntryList<T> : List<PositionedValue<T>>
{
    /// <summary>
    /// Just init the object.
    /// </summary>
    public EntryList()
    {
    }
    /// <summary>
    /// Add a new entry.
    /// </summary>
    public void AddEntry(PixelFormat2 format, T value)
    {
        // When no second format is given, the first one is used for both.
        AddEntry(format, value, format);
    }
    /// <summary>
    /// Add a new entry.
    /// </summary>
    public void AddEntry(PixelFormat2 format, T value, PixelFormat2 secondFormat)
    {
        // Without a filter the entry stores null for it.
        AddEntry(format, value, secondFormat, null);
    }
    /// <summary>
    /// Add a new entry.
    /// </summary>
    public void AddEntry(PixelFormat2 format, T value, BitmapFilter filter)
    {
        AddEntry(format, value, format, filter);
    }
    /// <summary>
    /// Add a new entry.
    /// </summary>
    public void AddEntry(PixelFormat2 format, T value, PixelFormat2 secondFormat, BitmapFilter filter)
    {
        base.Add(new PositionedValue<T>(format, value, secondFormat, filter));
    }
}
