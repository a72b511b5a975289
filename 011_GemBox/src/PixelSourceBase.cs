/// <summary>
/// Abstract, memberless base requiring an unmanaged, self-keyed pixel type.
/// </summary>
internal abstract class PixelSourceBase<T0> where T0 : unmanaged, IValueKey<T0> {
    protected PixelSourceBase() {

    }
}
