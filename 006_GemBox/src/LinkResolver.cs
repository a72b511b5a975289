/*
 * Resolves a part reference to a CmapTable through LinkRegistry, which fills the resolved table
 * via the ILinkTarget members. A table that already has an owner is returned as it is. Otherwise
 * the table's first name is resolved once without a base URI and then again relative to the parent
 * of the reference's URI. If that second attempt reports errors or its result is IsValid, the
 * registry's table is returned instead.
 */
using System;

internal sealed class LinkResolver : ResolverBase, ILinkTarget, IEquatable<ILinkTarget>
{
    private PartReference source;

    public LinkResolver()
    {
    }

    internal CmapTable ResolveLink(PartReference a)
    {
        this.source = a;
        // The field is cleared before Initialize, and the next lines dereference it, so Initialize
        // must set it.
        this.resolved = null;

        LinkRegistry.Initialize(this);

        if (this.resolved.GetOwner() != null)
        {
            return this.resolved;
        }

        {
            CmapTable e;
            string f = null;

            // Only the first name is used, and f stays null when there are no names.
            foreach (var d in this.resolved.Names)
            {
                f = d.Value;
                break;
            }

            {
                LocalizedNamedItem b = this.Resolve(ObjectHeader.Create((Uri) null, f), this.resolved.Identifier(), out bool found);

                if (!this.hasErrors && !b.IsValid())
                {
                    e = (CmapTable) (object) b;

                    PartReference c = e.GetSource();

                    // An exact source match wins. Failing that, a table at index 0 from an owner
                    // with several items is accepted when the parent of the reference's URI equals
                    // the base location.
                    if (c.Equals(a))
                    {
                        return e;

                    }
                    else if (e.GetIndex() == 0
                     && e.GetOwner().GetContent().Items.Length > 1
                     && ResourceLocations.BaseUri.Equals(UriHelper2.GetParent(a.GetUri())))
                    {
                        return e;
                    }
                }

                b = this.Resolve(ObjectHeader.Create(UriHelper2.GetParent(a.GetUri()), f),  this.resolved.Identifier(), out found);

                if (this.hasErrors || b.IsValid())
                {
                    return this.resolved;

                }

                return (CmapTable) (object) b;

            }
        }
    }

    bool IEquatable<ILinkTarget>.Equals(ILinkTarget a)
    {
        return LinkRegistry.AreEqual(this, a);
    }

    PartReference ILinkTarget.GetSource()
    {
        return this.source;
    }

    CmapTable ILinkTarget.GetResolved()
    {
        return this.resolved;
    }

    void ILinkTarget.SetResolved(CmapTable a)
    {
        this.resolved = a;
    }

    bool ILinkTarget.IsEmbedded()
    {
        return false;
    }


}
