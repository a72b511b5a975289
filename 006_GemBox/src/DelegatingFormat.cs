/// <summary>
/// Pairs an inner ColorComponents with a LineFormat. Pattern, the component count and each
/// component are forwarded to the inner object, while Metadata returns the stored format. Resolving
/// rebuilds the pair from the resolved inner object and format. Equality and hashing cover both
/// parts.
/// </summary>
internal sealed class DelegatingFormat : ColorComponents
{
    readonly ColorComponents inner;
    readonly LineFormat lineFormat;

    public DelegatingFormat(ColorComponents innerComponents, LineFormat format)
    {
        this.inner = innerComponents;
        this.lineFormat = format;
    }

    public ColorComponents GetInner()
    {
        return inner;
    }

    public override PdfObjectBase2 Pattern
    {
        get { return GetInner().Pattern; }
    }

    public override LineFormat Metadata
    {
        get { return this.lineFormat; }
    }

    public override int ComponentCount()
    {
        return GetInner().ComponentCount();
    }

    protected override double GetComponent(int index)
    {
        return GetInner()[index];
    }

    internal override ColorComponents ResolveResources(PdfDocument2 document)
    {
        ColorComponents resolvedInner = this.inner.ResolveResources(document);
        LineFormat resolvedFormat = this.lineFormat.tel(document);
        // Reference checks let an unchanged pair return this same instance instead of allocating a
        // copy.
        if ((object)resolvedInner == (object)this.inner && (object)resolvedFormat == (object)this.lineFormat)
        {
            return this;
        }

        return new DelegatingFormat(resolvedInner, resolvedFormat);
    }

    internal override ColorComponents ResolveDocument(CloneOptions2 options)
    {
        // Unlike ResolveResources, this always builds a new instance, even when neither part
        // changes.
        return new DelegatingFormat(
            this.inner.ResolveDocument(options),
            this.lineFormat.tem(options));
    }

    protected internal override bool ValuesEqual(ColorComponents components)
    {
        DelegatingFormat other = components as DelegatingFormat;
        if (other != null)
        {
            // The format is compared by reference only, so two distinct but equal-valued
            // LineFormat objects make the result false.
            if ((object)this.lineFormat != (object)other.lineFormat)
            {
                return false;
            }

            return GetInner().Equals(other.GetInner());
        }

        // Any other ColorComponents type, or null, is unequal.
        return false;
    }

    public override void AddToHash(ref HashCombiner hash)
    {
        // The hash covers the same two parts that ValuesEqual compares: the format first, then the
        // inner components.
        hash.Add(this.lineFormat.GetHashCode());
        GetInner().AddToHash(ref hash);
    }
}
