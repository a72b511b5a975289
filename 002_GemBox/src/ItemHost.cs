/*
 * Static entry point over one lazily created FontRegistry. Lookups, enumeration and font creation
 * all go to that shared instance, some through IResourceNames and some cast to IResourceLookup,
 * with overloads that add a CultureInfo. CreateFont first resolves the named entry, then asks it
 * for a FontVariant of the given size and optional style.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

internal static class ItemHost
{
    /// <summary>
    /// Lazy built from a factory alone uses thread-safe execution-and-publication mode, so the
    /// registry is created once, on first use.
    /// </summary>
    private static readonly Lazy<FontRegistry> registry = new Lazy<FontRegistry>(() => new FontRegistry());

    public static IResourceNames GetRegistry()
    {
        return registry.Value;
    }

    public static IEnumerable<FormattedText2> GetAll()
    {
        return GetRegistry().GetAll();
    }

    public static FormattedText2 Find(string name)
    {
        return registry.Value.Get(name);
    }

    public static bool TryFind(string name, out FormattedText2 result)
    {
        // TryFind reports a missing name through its return value. Find and CreateFont go through
        // Get, so handling an unknown name is left to the registry.
        return ((IResourceLookup)GetRegistry()).TryGet(name, out result);
    }

    public static FontVariant CreateFont(string name, float size)
    {
        return ((IResourceLookup)GetRegistry()).Get(name)
            .CreateFont(size);
    }

    public static FontVariant CreateFont(string name, float size, FontStyle3 style)
    {
        return ((IResourceLookup)GetRegistry()).Get(name)
            .CreateFont(size, style);
    }

    public static IEnumerable<FormattedText2> GetAll(CultureInfo culture)
    {
        return GetRegistry().GetAll(culture);
    }

    public static FormattedText2 Find(string name, CultureInfo culture)
    {
        return ((IResourceLookup)GetRegistry()).Get(name, culture);
    }

    public static bool TryFind(string name, CultureInfo culture, out FormattedText2 result)
    {
        return ((IResourceLookup)GetRegistry()).TryGet(name, culture, out result);
    }

    public static FontVariant CreateFont(string name, CultureInfo culture, float size)
    {
        return ((IResourceLookup)GetRegistry()).Get(name, culture)
            .CreateFont(size);
    }

    public static FontVariant CreateFont(string name, CultureInfo culture, float size, FontStyle3 style)
    {
        return ((IResourceLookup)GetRegistry()).Get(name, culture)
            .CreateFont(size, style);
    }
}
