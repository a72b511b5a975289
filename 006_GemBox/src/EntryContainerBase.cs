/*
 * Base class for containers that add resource entries to a shared FontCollection2 context and link
 * them through relationship lists. Subclasses supply Write. CreateObject and CreateObjectWithLink
 * register a new entry, optionally fill it from a stream callback and optionally add a
 * relationship. GetOrCreateObject copies a ResourceEntry2 tree into entries, once per source
 * object, and records each pair so that FinalizeEntries can later load frames for every copy.
 * Dispose disposes the context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal abstract class EntryContainerBase : IDisposable
{
    /// <summary>
    /// A lazily created map from each source entry to its copy, so that shared children are copied
    /// only once.
    /// </summary>
    private Dictionary<ResourceEntry2, ResourceEntry> entries;
    private readonly FontCollection2 context;
    public abstract void Write();

    internal EntryContainerBase(FontCollection2 a)
    {
        this.context = a;
    }

    public FontCollection2 GetContext()
    {
        return this.context;
    }

    public ResourceEntry CreateObject(string a, string b, Action<Stream> c, bool d)
    {
        return this.CreateObjectWithLink(a, b, null, null, c, d);
    }

    public ResourceEntry CreateObjectWithLink(string a, string b, string c, string d, Action<Stream> e, bool f)
    {
        ResourceEntry g = this.GetContext().CreateEntry(a, b, f);
        this.GetContext().GetEntries().Add(g);

        if (e != null)
        {
            g.ReadStream(e);

        }

        // A relationship is added only when both c and d are non-empty, and d is passed first.
        if (!string.IsNullOrEmpty(c) && !string.IsNullOrEmpty(d))
        {
            this.GetContext().GetRelationships().Add(d, c, g);

        }

        return g;
    }

    public void EnsureRootEntry()
    {
        // The primary relationship is added only when no existing relationship already carries
        // that name, so repeated calls add it at most once.
        if (!this.GetContext().GetRelationships().Any(b => b.GetFamilyName() == PackageNames.Primary.GetName()))
        {
            this.GetContext().GetRelationships().Add(null, PackageNames.Primary.GetName(), ResourceStrings.GetString(-1865083193), false);
        }
    }

    public bool ContainsPath(FontKey4 a, string b, IEnumerable<ResourceEntry2> c)
    {
        if (a.IsVertical())
        {
            return true;
        }

        b = b.Replace(ResourceStrings.GetString(-1865086390), string.Empty);
        string targetPath = FontNameResolver2.BuildPath(b, a.GetVariant());

        if (this.GetContext().GetEntries().Contains(targetPath))
        {
            return true; // ALREADY EXISTS
        }

        // A match among the pending source entries in c also counts as existing, and a null c
        // means only the context is checked.
        return c != null
            && c.Any(d => d.GetKey() == targetPath);
    }

    public ResourceEntry GetOrCreateObject(ResourceEntry2 a)
    {
        if (this.entries == null)
        {
            this.entries = new Dictionary<ResourceEntry2, ResourceEntry>();
        }

        if (a == null)
        {
            return null;
        }

        ResourceEntry b;

        if (!this.entries.TryGetValue(a, out b))
        {
            // The copy is stored before its children are walked, so a child that points back to an
            // ancestor reuses the existing copy instead of recursing again.
            this.entries.Add(a, b = this.GetContext().GetEntries().Create(a.GetKey(), a.GetLabel(), a.GetCompressed(), true, this.IsPreserved(a)));

            if (a.GetChildren() != null)
            {
                foreach (ChildNode c in a.GetChildren())
                {
                    // External children are linked by their target, while internal children are
                    // copied recursively and linked to the copy.
                    if (c.IsExternal())
                    {
                        b.GetRelationships().Add(c.GetId(), c.GetRelationType(), c.GetTarget());
                    }
                    else
                    {
                        b.GetRelationships().Add(c.GetId(), c.GetRelationType(), this.GetOrCreateObject(c.GetEntry()));
                    }
                }
            }
        }

        return b;
    }

    protected void FinalizeEntries()
    {
        if (this.entries != null)
        {
            foreach (KeyValuePair<ResourceEntry2, ResourceEntry> b in this.entries)
            {
                new MetaImage(b.Value, b.Key).LoadFrames();
            }
        }
    }

    internal virtual bool IsPreserved(ResourceEntry2 a)
    {
        return false;
    }

    protected virtual void Dispose5(bool a)
    {
        if (a)
        {
            this.GetContext().Dispose();

        }
    }

    public void Dispose()
    {
        this.Dispose5(true);
    }
}
