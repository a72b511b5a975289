/*
 * Exception for a font format error that carries a name and a list of related strings, building
 * its message from both when constructed; the two values stay readable through the getters
 * afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using System;

sealed class CollectionMessageException : FontFormatException
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly string _name;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly IReadOnlyCollection<string> _items;

    /// <summary>
    /// Passes an empty list, so the message takes the zero-item form.
    /// </summary>
    public CollectionMessageException(string a) : this(a, Array.Empty<string>())
    {
    }

    public CollectionMessageException(string a, IReadOnlyCollection<string> b) : base(BuildMessage(a, b))
    {
        _name = a;
        _items = b;
    }

    public string GetName()
    {
        return _name;
    }

    public IReadOnlyCollection<string> GetItems()
    {
        return _items;
    }

    static string BuildMessage(string a, IReadOnlyCollection<string> b)
    {
        // Zero items put the name between two fixed strings, one item is appended after a
        // separator, and more give a header line plus one prefixed line per item, so two items
        // yield three lines.
        if (b.Count == 0)
        {
            return ResourceStrings.ResolveString(1898439917) + a + ResourceStrings.ResolveString(1898439905);
        }
        else if (b.Count == 1)
        {
            return ResourceStrings.ResolveString(1898439917) + a + ResourceStrings.ResolveString(1898439992) + b.First();
        }
        else
        {
            return ResourceStrings.ResolveString(1898439917) + a + ResourceStrings.ResolveString(1898440052) + Environment.NewLine +
                string.Join(Environment.NewLine, b.Select(item => ResourceStrings.ResolveString(1898439931) + item));
        }
    }
}
