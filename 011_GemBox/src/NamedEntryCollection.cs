/*
 * Keeps a document's PartReference entries in insertion order, keyed by each entry's nas() string,
 * and converts them to and from a Types XML element holding one Default child per entry. GetOrAdd
 * reuses an entry whose nbc() identity matches the requested content type, target and external
 * flag, and otherwise creates one under the given extension or a generated key. Lookups go through
 * TryGetByKey, which also works before the base class has built its lookup dictionary.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;

internal sealed class NamedEntryCollection : KeyedCollection<string, PartReference>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly ResourceNode document;
    /// <summary>
    /// Keys compare case-sensitively when the root's bjdp() is true, otherwise ignoring case; with
    /// a threshold of 10 the base class builds its lookup dictionary only once more than ten
    /// entries are held.
    /// </summary>
    internal NamedEntryCollection(ResourceNode document)
        : base(document.GetRoot().bjdp() ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase, 10)
    {
        this.document = document;
    }

    [System.Runtime.CompilerServices.IndexerName(@"Item")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public new PartReference this[string index] => index is null || !TryGetByKey(index, out PartReference item) ? null : item;

    public PartReference GetOrAdd(string contentType, NodeItem part)
    {
        return GetOrAdd(null, contentType, part);
    }

    public PartReference GetOrAdd(string extension, string contentType, NodeItem part)
    {
        return GetOrAdd(extension, contentType, PartUriHelper.GetRelativePart(this.document.__n6f32276defb12aad013cbbe5(), part.__n6f32276defb12aad013cbbe5()), false);
    }

    public PartReference GetOrAdd(string contentType, string target)
    {
        return GetOrAdd(null, contentType, target, true);
    }

    public PartReference GetOrAdd(string extension, string contentType, string target)
    {
        return GetOrAdd(extension, contentType, target, true);
    }

    public PartReference GetOrAdd(string extension, string contentType, string target, bool isExternal)
    {
        this.document.GetRoot();
        // Matching is by nbc() identity, not by key, so a second call with the same content type,
        // target and mode returns the existing entry even when a different extension is passed.
        var contentTypeEqual = this.Items.FirstOrDefault(item => item.nbc() == PartReference.nbd(this.document.__n6f32276defb12aad013cbbe5(), contentType, target, isExternal));
        
        if (contentTypeEqual == null)
        {
            // Without an extension, the key search starts from Count + 1; for example, with two
            // entries it tries defaul3 first.
            contentTypeEqual = new PartReference(this.document, extension ?? GenerateUniqueKey(Count + 1), contentType, target, isExternal);

            AddItem(contentTypeEqual);
        }

        return contentTypeEqual;
    }

    public IEnumerable<PartReference> WhereNameIs(string contentType)
    {
        return this.Where(item => item.nau() == contentType);
    }

    public PartReference FindByName(string contentType)
    {
        string localContentType = contentType;

        return this.FirstOrDefault(item => item.nau() == localContentType);
    }

    public PartReference SingleByName(string contentType)
    {
        // Throws if more than one entry has this content type.
        return WhereNameIs(contentType).SingleOrDefault();
    }

    public void RemoveByName(string contentType)
    {
        // The matches are copied to a list first because removing items while enumerating the
        // collection itself would fail.
        foreach (var item in WhereNameIs(contentType).ToList())
        {
            Remove(item.nas());
        }
    }

    public string GenerateUniqueKey(int startIndex)
    {
        var newName = "defaul" + startIndex.ToString();
        // Keys are compared with the collection's own comparer; for example, startIndex 3 with
        // defaul3 already taken returns defaul4.
        while (this.Items.Any(item => Comparer.Equals(item.nas(), newName)))
        {
            newName = "defaul" + (startIndex = startIndex + 1).ToString();
        }

        return newName;
    }

    protected override string GetKeyForItem(PartReference item)
    {
        return item.nas();
    }

    internal void AddItem(PartReference definition)
    {
        InsertItem(Count, definition);
    }

    public bool TryGetByKey(string key, out PartReference item)
    {
        // The base class leaves Dictionary null until the threshold is passed, so small
        // collections are searched linearly with the same comparer.
        if (Dictionary is null)
        {
            foreach (var listItem in Items)
            {
                if (Comparer.Equals(GetKeyForItem(listItem), key))
                {
                    item = listItem;
                    return true;
                }
            }

            item = null;
            return false;
        }

        return Dictionary.TryGetValue(key, out item);
    }

    internal void ReadFromNode(XmlElementNode reader)
    {
        // Only a Types element in the package namespace is read; non-Default children are skipped,
        // and a repeated Extension key makes AddItem throw.
        if (reader.bvwu().sgu() == "http://schemas.openxmlformats.org/package/2006/relationships/extension" && (string)reader.bvwu() == "Types")
        {
            using var enumerator = reader.bvxe();

            while (enumerator.MoveNext())
            {
                var current = enumerator.Current;

                if (current.bvwu().sgu() == "http://schemas.openxmlformats.org/package/2006/relationships/extension" && (string)current.bvwu() == "Default")
                {
                    AddItem(new PartReference(this.document, current["Extension"], current["ContentType"], current["Target"], current["TargetMode"] == "External"));
                }
            }
        }
    }

    internal void Save(Stream stream)
    {
        using var xmlWriter = XmlWriter2.rkc(stream, null);

        WriteTo(xmlWriter);
    }

    internal void WriteTo(XmlWriter2 writer)
    {
        writer.rkf("utf-8", "yes", true);

        using (writer.rkg("Types", "http://schemas.openxmlformats.org/package/2006/relationships/extension"))
        {
            foreach (var item in this)
            {
                using var _ = writer.rkg("Default");
                writer.rkj("Extension", item.nas());
                writer.rkj("ContentType", item.nau());
                writer.rkj("Target", item.nav());

                // TargetMode is written only for external entries, matching ReadFromNode, which
                // treats any other value or an absent attribute as internal.
                if (item.nax())
                {
                    writer.rkj("TargetMode", "External");
                }
            }
        }
    }
}
