/*
 * Builds a PointInput from three values, each run through the input's converter, and passes the
 * converter itself along as well.
 */
using System.Runtime.CompilerServices;

internal sealed class SpanTripletFactory {
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public PointInput CreateTriplet(in DefaultColorSpaces a) {
        return new PointInput(a.Converter.Convert(a.First), a.Converter.Convert(a.Second), a.Converter.Convert(a.Third), a.Converter);
    }

}
