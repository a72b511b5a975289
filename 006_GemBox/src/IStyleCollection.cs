using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.InteropServices;

internal interface IStyleCollection
{
    System.Collections.Generic.IEnumerable<NamedStyle2> GetAll();

    NamedStyle2 GetFont(string name);

    /// <summary>
    /// Returns false and leaves axis at its default when no style matches the name.
    /// </summary>
    bool TryGetFont(string name, out NamedStyle2 axis);

    System.Collections.Generic.IEnumerable<NamedStyle2> GetAllFor(CultureInfo culture);

    NamedStyle2 GetFontForCulture(string name, CultureInfo culture);

    /// <summary>
    /// The culture overloads let the same name resolve to different styles by culture.
    /// </summary>
    bool TryGetFont(string name, CultureInfo culture, out NamedStyle2 axis);
}
