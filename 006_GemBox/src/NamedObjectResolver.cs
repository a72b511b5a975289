/*
 * Validates and resolves color-space entries for the ColorSpace category. A name must be one of
 * AlternateFactory's names; an array must start with such a name or an alternate name; any other
 * object kind is rejected. Predefined color spaces are resolved directly and everything else goes
 * to the base resolver.
 */
using GemBox.Document;
using System;
using System.Linq;
using System.Text;

internal sealed class NamedObjectResolver : ResolverBase<ColorSpace3> {
    internal NamedObjectResolver(CategoryDefinitions a) : base(a, CategoryDefinitions.ColorSpace) { }

    [global::System.Runtime.CompilerServices.SpecialName]
    protected override PdfKeyDescriptor GetCategory() => CategoryDefinitions.ColorSpace;

    /// <summary>
    /// Returns the same fixed text for every item; the argument is not read.
    /// </summary>
    protected override string DescribeItem(ColorSpace3 a) => ResourceStrings.GetString(-1865271730);
    private protected override ColorSpace3 ConvertFromNode(Operand a) => AlternateFactory.FromOperand(a);
    private protected override Operand ToNode(ColorSpace3 a) => a.ToOperand();

    /// <summary>
    /// Returns null when the node is valid, otherwise an error message built with the index b and
    /// the category name.
    /// </summary>
    protected override string ValidateNode(Operand a, int b) {
        switch (a.Kind()) {
            case PdfObjectType.Name: {
                if (!AlternateFactory.GetNames().Contains((Utf8Sequence)a)) {
                    return ErrorFactory.InvalidValue(b, GetCategory().GetName(), StringFormatter.Join(AlternateFactory.GetNames(), ResourceStrings.GetString(-1865244128), false));
                }
                break;
            }
            case PdfObjectType.Array: {
                PdfArray c = (PdfArray)a;
                // An empty array, or one whose first item is not a name, falls through to the
                // error that lists both name sets.
                if (c.Count > 0) {
                    Utf8Sequence d = c.Get(0, ColorSpace3.DefaultResolver) as Utf8Sequence;
                    if (d != null && (AlternateFactory.GetAlternateNames().Contains(d) || AlternateFactory.GetNames().Contains(d))) break; }
                return ErrorFactory.InvalidValue(b, GetCategory().GetName(), StringFormatter.Join(Enumerable.Concat<Utf8Sequence>(AlternateFactory.GetNames(), AlternateFactory.GetAlternateNames()), ResourceStrings.GetString(-1865244128), false));
            }
            default: {
                return ErrorFactory.InvalidType(b, GetCategory().GetName(), ArrayAccessor.Describe(a.Kind()), ArrayAccessor.Describe(PdfObjectType2.Container));
            }
        }
        return null;
    }

    /// <summary>
    /// Predefined names win, with c set to null; only unknown names reach base.Resolve, which
    /// supplies c.
    /// </summary>
    internal ColorSpace3 ResolveReference(Utf8Sequence a, int b, out string c) {
        if (AlternateFactory.TryGetPredefined(a, out ColorSpace3 e)) {
            c = null;
            return e;
        }
        return base.Resolve(a, b, out c);
    }
}
