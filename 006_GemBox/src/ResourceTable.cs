/*
 * Keeps string values keyed by a reference that is either exact or general, and reads and writes
 * them as XML. Lookups prefer an exact entry over a general one for the same text. ReadEntries and
 * WriteEntries use the same element and attribute names, so written entries read back as the same
 * kind of reference.
 */
#nullable disable
using System.Collections.Generic;

internal sealed class ResourceTable : KeyedCollection2<Reference, ItemReference>
{
    public ResourceTable () : base (EqualityComparer<Reference>.Default)
    {
    }

    [global::System.Runtime.CompilerServices.IndexerName ("Value")]
    [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public string this[string a]
    {
        // Returns null when neither an exact nor a general entry exists.
        get => TryGetItem (Reference.CreateExact (a), out var b) ? b.GetName () : TryGetItem (Reference.CreateGeneral (a), out b) ? b.GetName () : null;
    }

    public void SetLocalizedString (string a, string b)
    {
        // Text without a qualifier is stored as exact. Qualified text becomes a general entry
        // unless one already exists; then an exact entry is added only when the value differs, so
        // equal values share the general entry.
        if (string.IsNullOrEmpty (FontNameResolver2.GetQualifier (a)))
            SetItem (new ItemReference (Reference.CreateExact (a), b));
        else if (TryGetItem (Reference.CreateGeneral (a), out var c))
        {
            if (b != c.GetName ())
                SetItem (new ItemReference (Reference.CreateExact (a), b));
        }
        else
            SetItem (new ItemReference (Reference.CreateGeneral (a), b));
    }

    private void SetLocalizedString (Reference a, string b)
    {
        // Keeps the first entry read for a key; later duplicates in the input are ignored.
        if (!Contains (a))
            SetItem (new ItemReference (a, b));
    }

    protected override Reference GetKeyForItem (ItemReference item) => item.GetReference ();

    internal void ReadEntries (XmlNodeCursor a)
    {
        // Nothing is read unless the root element has the expected namespace and name. Child
        // elements in other namespaces or with other names are skipped.
        if (a.GetChildren ().GetNamespace () == ResourceStrings.GetString (-1865388603) && (string) a.GetChildren () == ResourceStrings.GetString (-1865388591))
            using (var enumerator = a.GetNodes ())
                while (enumerator.MoveNext ())
                {
                    var current = enumerator.Current;

                    if (current.GetChildren ().GetNamespace () == ResourceStrings.GetString (-1865388603))
                    {
                        var name = (string) current.GetChildren ();

                        if (name == ResourceStrings.GetString (-1865181186))
                            SetLocalizedString (new Reference (true, current [ResourceStrings.GetString (-1865389054)]), current [ResourceStrings.GetString (-1865388942)]);
                        else if (name == ResourceStrings.GetString (-1865388960))
                            SetLocalizedString (new Reference (false, current [ResourceStrings.GetString (-1865388975)]), current [ResourceStrings.GetString (-1865388942)]);
                    }
                }
    }

    internal void WriteEntries (XmlWriterWrapper a)
    {
        a.WriteXmlDeclaration (ResourceStrings.GetString (-1865059620), ResourceStrings.GetString (-1865060303), true);

        using (a.WriteStartElement (ResourceStrings.GetString (-1865388591), ResourceStrings.GetString (-1865388603)))
            foreach (ItemReference item in this)
            {
                var reference = item.GetReference ();

                // The element name and key attribute name depend on whether the reference is
                // exact; the value attribute name is the same for both.
                using (a.WriteStartElement (reference.GetIsExact () ? ResourceStrings.GetString (-1865181186) : ResourceStrings.GetString (-1865388960)))
                {
                    a.WriteAttribute<string> (reference.GetIsExact () ? ResourceStrings.GetString (-1865389054) : ResourceStrings.GetString (-1865388975), item.GetReference ().GetValue ());
                    a.WriteAttribute<string> (ResourceStrings.GetString (-1865388942), item.GetName ());
                }
            }
    }
}
