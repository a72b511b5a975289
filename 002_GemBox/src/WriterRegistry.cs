/*
 * A static two-level map built once when the type is initialized. Each outer key, resolved through
 * ResourceStrings, leads to an inner map from resolved keys to the SaveFormat values listed for
 * them. The dictionaries and lists are ordinary mutable collections, so any change made through
 * Writers is seen by every later reader.
 */
using System.Collections.Generic;

internal static class WriterRegistry
{
    /// <summary>
    /// Collection initializers call Add, so two equal resolved keys in one map would make type
    /// initialization throw. One inner entry maps to an empty list, and each list's capacity
    /// matches its initial count.
    /// </summary>
    public static readonly IDictionary<string, IDictionary<string, IList<SaveFormat>>> Writers = new Dictionary<string, IDictionary<string, IList<SaveFormat>>> {
        {
            ResourceStrings.ResolveString(1898180124),
            new Dictionary<string, IList<SaveFormat>>
            {
                {
                    ResourceStrings.ResolveString(1898180117),
                    new List<SaveFormat>(3)
                    {
                        SaveFormat.WriteXlsx,
                        SaveFormat.WriteXls,
                        SaveFormat.WriteImage,
                    }
                },
                {
                    ResourceStrings.ResolveString(1898180110),
                    new List<SaveFormat>(2)
                        { SaveFormat.WriteDocx, SaveFormat.WriteImage }
                },
                {
                    ResourceStrings.ResolveString(1898180103), new List<SaveFormat>(2) { SaveFormat.WritePptx, SaveFormat.WriteImage }
                },
                {
                    ResourceStrings.ResolveString(1898330300),
                    new List<SaveFormat>()
                },
                {
                    ResourceStrings.ResolveString(1898330265),
                    new List<SaveFormat>(1) { SaveFormat.All }
                },
                {
                    ResourceStrings.ResolveString(1898180152),
                    new List<SaveFormat>(1) { SaveFormat.All }
                },
            }
        }, };
}
