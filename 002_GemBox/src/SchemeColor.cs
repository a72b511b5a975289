/*
 * Describes a color by a named scheme entry plus a list of transforms. To resolve it, the resolver
 * is asked for that entry's source, or for its separate source when the entry is ThemeStyle, and
 * aosm is then called on the result.
 */
using System;
using System.Collections.Generic;

internal sealed class SchemeColor
: ColorFormat2 {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly NamedColor scheme;

    public SchemeColor(NamedColor scheme, IList<ColorTransform2> transforms)
        : base(transforms) {
        this.scheme = scheme;
    }

    public NamedColor GetScheme() => this.scheme;

    [System.Runtime.CompilerServices.SpecialName]
    public override ColorSpaceKind Kind() => ColorSpaceKind.Scheme;

    [System.Runtime.CompilerServices.SpecialName]
    public override NamedColor __ndafbe772550d575145eb9e85() => this.GetScheme();

    protected override ColorValue __n9deba29f6a23d31568793c9d(ISourceResolver resolver) {
        return (this.GetScheme() == NamedColor.ThemeStyle
                    ? resolver.__nfc21acce727a8b3ce58c5f8d()
                    : resolver.GetSourceFor(this.GetScheme())
                ).aosm(resolver);
    }

    /// <summary>
    /// Keeps the same scheme entry and takes the new transform list.
    /// </summary>
    protected override ColorFormat2 WithItems(IList<ColorTransform2> transforms) => new SchemeColor(this.GetScheme(), transforms);

    /// <summary>
    /// Equal only to another Scheme-kind color with the same named entry, and only when aoso also
    /// holds for the pair.
    /// </summary>
    protected override bool __n4dbeefa048b35be827c07cb2(ColorFormat2 other) {
        if (other.Kind() != ColorSpaceKind.Scheme)
            return false;

        return this.__ndafbe772550d575145eb9e85() == other.__ndafbe772550d575145eb9e85() && this.aoso(other);
    }

    public override string ToString() {
        var text = string.Format((IFormatProvider)null, ResourceStrings.ResolveString(1898179267), this.Kind(), this.GetScheme());
        return text;
    }
}
