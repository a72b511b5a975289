/*
 * Resolver for ExtGStateResource items under the CategoryDefinitions.zpc key, building items from
 * operands with ExtGStateResource.bmko and reading an item's operand back through its bxrq().
 */
using GemBox.Document;

internal sealed class GlyphKeyHandler : ResolverBase<ExtGStateResource>
{
    internal GlyphKeyHandler(CategoryDefinitions definitions) : base(definitions, CategoryDefinitions.zpc)
    {
        // Empty.
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override PdfKeyDescriptor GetKeyType()
    {
        return CategoryDefinitions.zpc;
    }

    protected override string FormatKey(ExtGStateResource resource)
    {
        return ResourceStrings.GetString(-1864708361);
    }

    private protected override ExtGStateResource CreateItem(Operand operand)
    {
        return ExtGStateResource.bmko(operand);
    }

    private protected override Operand ExtractHandle(ExtGStateResource resource)
    {
        return resource.__n40a31f4507e2f97af99c23f0().bxrq();
    }

    protected override string FormatDescription(Operand operand, int index)
    {
        if (operand.__nda47f2794ab49e1b1fb9b293() is PdfObjectType.charDisp or PdfObjectType.pageNum) return null;
        return ErrorFactory.cfcv(index, GetKeyType().cgpn(), ArrayAccessor.cxvw(operand.__nda47f2794ab49e1b1fb9b293()),
            ArrayAccessor.cxvw(PdfObjectType2.subscript));
    }
}
