/*
 * A list of ConversionEntry records with shorthand adds: an omitted target defaults to the source
 * format and an omitted converter to null, and every overload ends in the four-argument one.
 */
using System.Collections.Generic;

internal sealed class EntryList<TValue> : List<ConversionEntry<TValue>>
{
    public EntryList()
    {
    }

    public void AddEntry(PixelFormat3 source, TValue value)
    {
        AddEntry(source, value, source);
    }

    public void AddEntry(PixelFormat3 source, TValue value, PixelFormat3 target)
    {
        AddEntry(source, value, target, null);
    }

    public void AddEntry(PixelFormat3 source, TValue value, PixelConverter2 converter)
    {
        AddEntry(source, value, source, converter);
    }

    public void AddEntry(PixelFormat3 source, TValue value, PixelFormat3 target, PixelConverter2 converter)
    {
        Add(new ConversionEntry<TValue>(source, value, target, converter));
    }
}
