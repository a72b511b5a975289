/*
 * Builds WPF FontFamily objects from a base URI and a family name, but only once
 * Application.ResourceAssembly is set. Otherwise the first use of the class throws, wrapped in
 * TypeInitializationException, and every later use fails as well.
 */
using System;
using System.Windows;
internal static class FontFamilyFactory
{
    static FontFamilyFactory()
    {
        if (Application.ResourceAssembly is null)
        {
            throw new InvalidOperationException(StringLookup.ogo(-1326188458))
            {
                HelpLink = StringLookup.ogo(-1326188318)
            };
        }
    }

    public static System.Windows.Media.FontFamily CreateFamily(Uri baseUri, string familyName) => new(baseUri, familyName);
}
