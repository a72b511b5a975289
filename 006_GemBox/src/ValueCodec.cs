/*
 * Converts a ServiceHost's font weights to and from a two-element PdfArray holding the weight
 * vector and the total, and compares and hashes such arrays. Equality and hashing apply the same
 * StopMarker.Sentinel comparer to the same values, so arrays that compare equal hash equally as
 * long as that comparer is consistent.
 */
using System;

internal sealed class ValueCodec : ComparerBase {
    public ValueCodec() {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public PdfKeyDescriptor GetInstance() {
        return DefaultValueSource.Descriptor;
    }

    public void ApplySetting(CacheItem item, DefaultValueSource source) {
        ColorFactory.Apply( item, source.GetValue().GetValueOrDefault(), true );
    }

    public Operand Serialize(ServiceHost host) {
        var weights = host.GetFonts().GetWeights();
        var array = PdfArray.Create(2);
        // A null vector is written as an empty array, so element 0 is always an array.
        array.Add( weights.ToVector() ?? PdfArray.Create() );
        array.Add( NumericObject.Create( weights.GetTotal() ) );
        return array;
    }

    public void Deserialize(ServiceHost host, Operand value) {
        var array = (PdfArray)value;
        // Both elements are resolved before casting, so indirect references are accepted; elements
        // of the wrong type throw InvalidCastException.
        host.GetFonts().SetWeights( Weights.FromArray( (PdfArray)array[0].Resolve(), ((NumericObject)array[1].Resolve()).GetValue() ) );
    }

    public bool AreEqual(Operand first, Operand second) {
        var firstArray = (PdfArray)first;
        var secondArray = (PdfArray)second;
        // Totals are compared first and vectors only when totals match. Elements are cast
        // directly, without Resolve.
        return StopMarker.Sentinel.Equals( ((NumericObject)firstArray[1]).GetValue(), ((NumericObject)secondArray[1]).GetValue() ) && AreEqual( (PdfArray)firstArray[0], (PdfArray)secondArray[0] );
    }

    public int ComputeHash(Operand value) {
        var array = (PdfArray)value;
        var hash = default(HashCombiner);
        // Each vector value is hashed in order, followed by the total, mirroring the values
        // AreEqual compares.
        using ( PdfArray.Enumerator2 enumerator = ((PdfArray)array[0]).GetEnumerator() )
        {
            while (enumerator.MoveNext())
            {
                var item = (NumericObject)enumerator.Current;
                hash.Add( StopMarker.Sentinel.GetHashCode( item.GetValue() ) );
            }
        }
        hash.Add( StopMarker.Sentinel.GetHashCode( ((NumericObject)array[1]).GetValue() ) );
        return hash.ToHashCode();
    }

    private static bool AreEqual(PdfArray first, PdfArray second) {
        // Vectors of different lengths are unequal before any element is compared.
        if (first.Count != second.Count)
        {
            return false;
        }
        for (var index = 0; index < first.Count; ++index)
        {
            if ( ! StopMarker.Sentinel.Equals( ((NumericObject)first[index]).GetValue(), ((NumericObject)second[index]).GetValue() ) )
            {
                return false;
            }
        }
        return true;
    }
}
