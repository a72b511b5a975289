/*
 * Bridges a LineJoin value in a ServiceHost's fonts with CachedNumber operands. Reads convert it
 * to an int, stores cast the int back to LineJoin, and both equality and hashing use that int.
 */
using External.Office.Doc;

internal sealed class ValueTypeMapper : ComparerBase
{
    public ValueTypeMapper() : base()
    {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public PdfKeyDescriptor CreateDefault()
    {
        return DefaultValueSource.cgwc;
    }

    public void WriteValue(CacheItem a, DefaultValueSource b) => ColorFactory.brhk(a, b.cgxo().GetValueOrDefault(), true);

    public Operand ReadValue(ServiceHost a) => CachedNumber.FromInt32((int)a.GetFonts().bamw());

    public void StoreValue(ServiceHost a, Operand b) => a.GetFonts().bamx((LineJoin)((CachedNumber)b).GetInt32());

    public bool ValuesEqual(Operand a, Operand b) => ((CachedNumber)a).GetInt32() == ((CachedNumber)b).GetInt32();

    public int GetValueHash(Operand a) => ((CachedNumber)a).GetInt32();
}
