/*
 * Picks a shaper implementation for a script, and provides a vector of doubles with reusable
 * per-thread instances. ShaperFactory.Create maps groups of scripts to four specialised shapers
 * and falls back to ShaperBase for any other script; only the Indic group also receives the
 * feature tag. DoubleVector wraps the given double array by reference. Its two thread-static
 * caches each hand out one reusable instance per length, so a caller can hold two scratch vectors
 * of the same length at once.
 */
using System;
using System.Diagnostics;

internal static class ShaperFactory
{
    public static IShaper Create(
        Script2 script,
        FourCharCode feature,
        LayoutRequest2 request)
    {
        ShaperBase shaper;
        switch (script)
        {
            case Script2.Arabic:
            case Script2.Mandaic:
            case Script2.Manichaean:
            case Script2.Mongolian:
            case Script2.Nko:
            case Script2.PhagsPa:
            case Script2.PsalterPahlavi:
            case Script2.Syriac:
                shaper = new ArabicShapingPass(script, request);
                break;
            case Script2.Hangul:
                shaper = new HangulShaper(script, request);
                break;
            case Script2.Bengali:
            case Script2.Devanagari:
            case Script2.Gujarati:
            case Script2.Gurmukhi:
            case Script2.Khmer:
            case Script2.Kannada:
            case Script2.Malayalam:
            case Script2.Oriya:
            case Script2.Tamil:
            case Script2.Telugu:
                shaper = new IndicShaper(script, feature, request);
                break;
            case Script2.Balinese:
            case Script2.Batak:
            case Script2.Brahmi:
            case Script2.Buginese:
            case Script2.Buhid:
            case Script2.Chakma:
            case Script2.Cham:
            case Script2.Duployan:
            case Script2.EgyptianHieroglyphs:
            case Script2.Grantha:
            case Script2.Hanunoo:
            case Script2.PahawhHmong:
            case Script2.Javanese:
            case Script2.KayahLi:
            case Script2.Kharoshthi:
            case Script2.Khojki:
            case Script2.Kaithi:
            case Script2.TaiTham:
            case Script2.Lepcha:
            case Script2.Limbu:
            case Script2.Mahajani:
            case Script2.Modi:
            case Script2.MeeteiMayek:
            case Script2.Rejang:
            case Script2.Saurashtra:
            case Script2.Sharada:
            case Script2.Siddham:
            case Script2.Khudawadi:
            case Script2.Sinhala:
            case Script2.Sundanese:
            case Script2.SylotiNagri:
            case Script2.Tagbanwa:
            case Script2.Takri:
            case Script2.TaiLe:
            case Script2.TaiViet:
            case Script2.Tifinagh:
            case Script2.Tagalog:
            case Script2.Tibetan:
            case Script2.Tirhuta:
                shaper = new PreGposFeatureProcessor(script, request);
                break;
            default:
                shaper = new ShaperBase(script, request);
                break;
        }

        return shaper;
    }
}

internal sealed class DoubleVector : ColorValue4
{
    /// <summary>
    /// Each thread gets its own lazily created array, so a thread never receives a cached vector
    /// created by another thread.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [ThreadStatic]
    private static DoubleVector[] firstCache;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [ThreadStatic]
    private static DoubleVector[] secondCache;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double[] values;

    internal DoubleVector(double[] numberArray)
    {
        this.values = numberArray;
    }

    public override int GetCount()
    {
        return this.values.Length;
    }

    internal double[] GetValues()
    {
        return this.values;
    }

    protected override double GetComponent(int index)
    {
        return this.values[index];
    }

    private static DoubleVector GetCached(ref DoubleVector[] arr, int length)
    {
        if (arr == null)
            arr = new DoubleVector[32];

        // The slot is indexed by length, so length must be 0 to 31. A cached vector is returned as
        // is on later calls, still holding whatever values its previous user wrote.
        ref DoubleVector ptr = ref arr[length];
        if (ptr == null)
            ptr = new DoubleVector(new double[length]);
        return ptr;
    }

    internal static DoubleVector GetFirstCached(int length)
    {
        return DoubleVector.GetCached(ref DoubleVector.firstCache, length);
    }

    internal static DoubleVector GetSecondCached(int length)
    {
        return DoubleVector.GetCached(ref DoubleVector.secondCache, length);
    }

    internal void CopyFrom(ColorValue4 source)
    {
        // Copies exactly this vector's length of components from source, so source must provide at
        // least that many.
        for (int index = 0; index < this.values.Length; ++index)
            this.values[index] = source[index];
    }
}
